using System;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Never retried: RequestHandler hands it straight to the caller.
	/// </summary>
	public class FederationSessionNotExistsException : Exception
	{
	}
}
