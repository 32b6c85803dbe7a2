using System;
using Ixtarex.DeltaDNA;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Ixtarex.Engine;
using System.Runtime.CompilerServices;
using Ixtarex.Sequences;
namespace Game
{
    public partial class GameClientComponent
    {
		/// <summary>
		/// Events
		/// </summary>
		public event EventHandler<GameSocialComponent.FriendInteractionEventArgs> FriendInteraction;

		/// <summary>
		/// Preparation 
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowDummyRoom()
		{
		}

		/// <summary>
		/// Sets the client up for the friend's invitation just taken: the UI is told an invite was received,
		/// with the invite's data, this player its invitee and the inviter's room ready for it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void MachingFriendSetup(JObject inviteData)
		{
			JObject received = (JObject)inviteData.DeepClone();
			received["inviteeCredential"] = Authentication.Session.FedId.FormattedCredential;
			if (received["roomStatus"] == null)
				received["roomStatus"] = "ready";
			GroupPlayRoomInviteReceived?.Invoke(this, new GroupPlayRoomInviteEventArgs(received));
		}

		/// <summary>
		/// Drops the pending invitation (its sender's fedId), so other invites are taken again.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ClearCurrentGroupPlayInvitationUID()
		{
			friendFedId = null;
		}

		/// <summary>
		/// Takes no invite while the invite box's closing animation plays (animationDelay ms).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void DisableForAnimationDurationSec()
		{
			canAcceptInvite = false;
			if (animationDelay > 0)
				await Task.Delay(animationDelay);
			canAcceptInvite = true;
		}

		/// <summary>
		/// Once the match room is joined and the engine is ready, the multiplayer match starts.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InternalJoinMatchRoom()
		{
			StartMultiplayer();
		}

		/// <summary>
		/// Asks the server for the id of the player's team room.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private async Task<string> RequestTeamRoomID()
		{
			MultiplayerComponent mcmp = MultiplayerComponent.Get();
			if (mcmp == null)
				return null;
			JObject response = await mcmp.SendRequestAsync(new JObject(), "requestTeamRoomId");
			return (string)response?["roomId"];
		}

		/// <summary>
		/// Sends a group play message (an invitation or its answer, named as the inbox event it raises) to that
		/// player's inbox through this player's messaging session, on the game's definition beside the inbox.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Task SendGroupPlayMessage(Credential to, string template, JObject data)
		{
			MessagingSessionComponent messaging = GameApplication.Instance.GameDefinition.GetComponentsInChildren<MessagingSessionComponent>(true).First(m => m.Session == Authentication.Session);
			return messaging.GetTransport(MessagingTransportType.Inbox).SendAsync(to, template, data);
		}

		/// <summary>
		/// The level load of the multiplayer flow, kept by LoadLevelTransactionAsync; StartMultiplayer waits for it.
		/// </summary>
		private Task<LoadLevelTransactionResult> LoadLevelTask;

		/// <summary>
		/// Runs the player profile's load-level transaction for that level and gives its result once the
		/// server answers; the callback, if any, is called with it too. When keepAsLoadLevelTask is set,
		/// the load becomes LoadLevelTask.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Task<LoadLevelTransactionResult> LoadLevelTransactionAsync(string levelPath, Action<LoadLevelTransactionResult> callback, bool keepAsLoadLevelTask)
		{
			TaskCompletionSource<LoadLevelTransactionResult> tcs = new TaskCompletionSource<LoadLevelTransactionResult>();
			PlayerProfileComponent.Instance.LoadLevelTransaction(levelPath, result =>
			{
				callback?.Invoke(result);
				tcs.TrySetResult(result);
			});
			if (keepAsLoadLevelTask)
				LoadLevelTask = tcs.Task;
			return tcs.Task;
		}
	}
}
