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
		/// <summary>
		/// An authentication failure caused by a title ban shows the ban message; true when it
		/// was such a ban (nothing else is then handled).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		bool HandleTitleBanned(FedAuthError authError)
		{
			Ixtarex.OnlinePlatform.UserBannedException banned = authError.InnerException as Ixtarex.OnlinePlatform.UserBannedException;
			if (banned == null)
			{
				return false;
			}
			ShowBanMessage(banned.BanInfo);
			return true;
		}
    }
}
