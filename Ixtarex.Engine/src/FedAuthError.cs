using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// An authentication failure, told apart by its ErrorType. A handler may change the type
	/// (e.g. SERVER_NOT_REACHABLE handled as NETWORK_ERROR).
	/// </summary>
	public class FedAuthError : Exception
	{
		public enum Type
		{
			NETWORK_ERROR,
			SERVER_NOT_AVAILABLE,
			SERVER_NOT_REACHABLE,
			APP_VERSION,
			OFFLINE_TOKEN_EXPIRED,
			INVALID_CONNECTION_TOKEN,
			CONNECTION_RESTART,
			LGS_MAINTENANCE,
			LGS_GAME_CLOSED,
		}

		public Type ErrorType { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set; }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public FedAuthError(Type errorType, string message, Exception innerException = null) : base(message, innerException)
		{
			ErrorType = errorType;
		}
	}
}
