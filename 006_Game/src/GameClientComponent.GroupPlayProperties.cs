using System.Collections.Generic;
using System.Threading;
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
	}
}
