using System;
using Ixtarex.Engine;
using System.Runtime.CompilerServices;
namespace Game
{
    /// <summary>
    /// Helpers the client calls as if its base held them, written over the base's own members.
    /// </summary>
    public partial class GameClientComponent
    {
		/// <summary>
		/// Starts (again) the authentication of the world's AuthenticationComponent.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void StartAuthentication()
		{
			Authentication._Connect();
		}

		/// <summary>
		/// The network could not be reached again: ends the online session as an online error.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnNetworkReconnectFailed()
		{
			OnOnlineError(new ConnectionException("Network reconnection failed"));
		}
    }
}
