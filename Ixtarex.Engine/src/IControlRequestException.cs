using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A control request that did not succeed (failed, cancelled or timed out), with what was sent and answered.
	/// </summary>
	public interface IControlRequestException
	{
		JObject Request { get; }
		JObject Response { get; }
		string Reason { get; }
	}
}
