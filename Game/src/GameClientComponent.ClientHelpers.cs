using System;
using System.Threading;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Newtonsoft.Json.Linq;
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

		/// <summary>
		/// Closes the chat: the world's chat components stop listening to their rooms.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void CloseChatWindow()
		{
			foreach (GameClientChatComponent chat in World.Root.GetComponentsInChildren<GameClientChatComponent>(true))
			{
				chat.StopListeningTask();
			}
		}

		/// <summary>
		/// Shows that the client is reaching its servers again: the connected state becomes
		/// Reconnecting when an authentication mode is set, else TryingToReachServer; the reason is
		/// logged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ShowReconnectionUI(string reason, bool fromMultiplayer, bool authenticated)
		{
			Log.Info("Reconnection: " + reason + (fromMultiplayer ? " (multiplayer)" : ""), "Multiplayer");
			ConnectedState = authenticated ? ClientConnectedState.Reconnecting : ClientConnectedState.TryingToReachServer;
		}

		/// <summary>
		/// Runs the action once the client knows what it may do online: with true when the world's
		/// authentication holds an open session, else false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void DoOnPermissionsSet(Action<bool> action)
		{
			action(Authentication != null && Authentication.Session != null);
		}

		/// <summary>
		/// Starts or stops what runs only while connected: the match server's pings.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ManageConnectionXPs(bool connected)
		{
			MultiplayerComponent multiplayer = MultiplayerComponent.Get();
			if (multiplayer == null)
			{
				return;
			}
			if (connected)
			{
				multiplayer.StartPingOnAllConnection();
			}
			else
			{
				multiplayer.StopPingOnAllConnection();
			}
		}

		/// <summary>
		/// Tells the player that the online services are in maintenance (or the game is closed)
		/// through the HUD's error popup.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void HandleLGSMaintenance(bool gameClosed = false)
		{
			HudComponent.Get()?.OnShowErrorPopup?.Invoke(null, World.Localization.Get(gameClosed ? "LGS_GAME_CLOSED" : "LGS_MAINTENANCE"), false, null);
		}

		/// <summary>
		/// Sends a control request to the server the client is linked to and hands its reply to
		/// the callback (null when it failed or no server is linked). The request's "name" (else
		/// the url) names it; the link's connection is already authenticated.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		async void ConnectToServer(string url, bool retry, Action<object> callback, object state, DateTime sentAt, string token, JObject request, string requestContext, bool reliable)
		{
			object result = null;
			try
			{
				if (CurrentClientLink != null && CurrentClientLink.Connection != null)
				{
					result = await CurrentClientLink.Connection.SendRequestAsync((string)request?["name"] ?? url, request, CancellationToken.None);
				}
			}
			catch (Exception e)
			{
				Log.Warning("Request to " + url + " failed: " + e.Message, "Multiplayer");
			}
			callback?.Invoke(result);
		}

		/// <summary>
		/// Stops handling the multiplayer synchronization errors.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void UnregisterErrorsHandling()
		{
			World.Synchronization.SynchronizationException -= Synchronization_SynchronizationException;
		}

		/// <summary>
		/// Forgets the last connection failure: no disconnection error is pending any more.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ResetConnectionFailureReason()
		{
			HasPendingMultiplayerErrorMsg = false;
			connectionStateInfo = null;
		}

		/// <summary>
		/// The component of the level that loads the multiplayer project; the multiplayer flow
		/// starts, and invites are taken, only while its object is active (null: none loaded).
		/// </summary>
		public Component LoadProjectComponent { get; set; }

		/// <summary>
		/// Seconds the transaction server keeps a profile locked for a game server that lost its
		/// player before the watchdog releases it here.
		/// </summary>
		public int LockProfileWatchdogDelaySec { get; set; } = 30;

		/// <summary>
		/// The profile was released from the transaction server while it still reads as locked:
		/// after LockProfileWatchdogDelaySec, unless the client got its connection back, the
		/// lock is dropped so the profile is not kept locked through the connection loss.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		async void LockProfileWatchdog()
		{
			await System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(LockProfileWatchdogDelaySec));
			PlayerProfileComponent profile = PlayerProfileComponent.Instance;
			if (profile != null && profile.IsLocked && ConnectedState != ClientConnectedState.Connected)
			{
				profile.IsLocked = false;
			}
		}
    }
}
