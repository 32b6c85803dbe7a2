using System.Collections.Generic;
using System.Threading;
using Ixtarex.DeltaDNA;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Ixtarex.Engine;
namespace Game
{
    public partial class GameClientComponent
	{
		/// <summary>
		/// Descriptor of a list of party member
		/// </summary>
		private List<InviteFriendInfo> friendsToInvite;

		private List<InvitedFriendInfo> invitedFriends;
		/// <summary>
		/// While the player owns a team room, invites can still arrive only if this is true and
		/// friendsToInvite is null or empty.
		/// </summary>
		private bool roomOwnerCanReceiveInvite;

		CancellationTokenSource GetGroupPlayTeamRoomInfoCancellationTokenSource;

		List<InviteSentConfirmationInfo> inviteSentConfirmation;

		/// <summary>
		/// Use to disable the refrest bench process for comparing roominfo
		/// </summary>
		private static bool enableClientFixForTeamAutomatchRaceCondition = false;

		/// <summary>
		/// Set once the engine has fetched what the match needs; the join flows wait for it.
		/// </summary>
		private bool ready;

		/// <summary>
		/// One invite at a time: cleared when an invite is taken, set back by JoinGroupPlayTeamRoom.
		/// </summary>
		private bool canAcceptInvite = true;

		/// <summary>
		/// Milliseconds the invite animation may last, capped by the invite window.
		/// </summary>
		private int animationDelay;

		private UIRoomInfo currentMultiplayerRoomInfo;

		private bool driftCalculatedNegative;

		/// <summary>
		/// The team room the player is in (null without a team).
		/// </summary>
		private string CurrentGroupPlayTeamRoomID;

		/// <summary>
		/// Tokens the team and match flows give up on.
		/// </summary>
		private CancellationToken TeamCancellationToken;
		private CancellationToken MatchCancellationToken;
	}
}
