using System.Linq;
using Ixtarex.DeltaDNA;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Ixtarex.Engine;
using System.Runtime.CompilerServices;
namespace Game
{
    public partial class GameClientComponent
    {
		/// <summary>
		/// Team size. EnterGroupPlayTeamRoom proceeds only at 2 or less.
		/// </summary>
		private int groupPlayTeamRoomCapacity;
		/// <summary>
		/// All float delays in this block are seconds.
		/// </summary>
		private float groupPlayInviteTimeoutSec;
		private float groupPlayNextInviteDelaySec;
		private float groupPlayReceivedNextInviteDelaySec;
		private float groupPlayInvalidStateNextInviteDelaySec;
		private float groupPlayNextInviteDeclineDelaySec;
		private float groupPlayNextInviteBlockDelaySec;
		private float groupPlayIdleRoomDelaySec;
		/// <summary>
		/// Passed to the invite box as its auto-decline delay.
		/// </summary>
		private float groupPlayAutoDeclineDelaySec;
		/// <summary>
		/// Whole seconds, unlike the float delays above.
		/// </summary>
		private int groupPlayRoomTimeoutSec;

		/// <summary>
		/// Capacity of the group play team depending on the mode
		/// </summary>
		public int GroupPlayTeamRoomCapacity
        {
            get { return groupPlayTeamRoomCapacity; }
            set
            {
                // Ignored while DisableTeamCapberraSystem is set, which leaves the previous
                // capacity in place.
                if (!GameMatchmakingComponent.DisableTeamCapberraSystem)
                    groupPlayTeamRoomCapacity = value;
            }
        }

		/// <summary>
		/// Delay for invite to stay receive
		/// </summary>
        public float GroupPlayInviteTimeoutSec
        {
            set
            {
                groupPlayInviteTimeoutSec = value;
            }
        }

        /// <summary>
        /// Delay before the client can send a new invitation after the previous one has been accepted by the client it self
        /// </summary>
        public float GroupPlayNextInviteDelaySec
        {
            set
            {
                groupPlayNextInviteDelaySec = value;
            }
        }

        /// <summary>
        /// Moba Groupe Play V2: Cooldown to prevent the host player from sending new invitations after sending one to another player
        /// </summary>
        public float GroupPlayReceivedNextInviteDelaySec
        {
            set
            {
                groupPlayReceivedNextInviteDelaySec = value;
            }
        }

        /// <summary>
        /// Delay for blocking sending / receiving invitations when they got an error from the invitation invalid state
        /// </summary>
        public float GroupPlayInvalidStateNextInviteDelaySec
        {
            set
            {
                groupPlayInvalidStateNextInviteDelaySec = value;
            }
        }

        /// <summary>
        /// Delay for blocking sending / receiving invitations to and from someone who declined it before
        /// </summary>
        public float GroupPlayNextInviteDeclineDelaySec
        {
            set
            {
                groupPlayNextInviteDeclineDelaySec = value;
            }
        }

        /// <summary>
        /// Delay for blocking sending / receiving invitations to and from a blocked user
        /// </summary>
        public float GroupPlayNextInviteBlockDelaySec
        {
            set
            {
                groupPlayNextInviteBlockDelaySec = value;
            }
        }

		/// <summary>
		/// Delay to stay idle before setting the group play available
		/// </summary>
		public float GroupPlayIdleRoomDelaySec
        {
            set
            {
                groupPlayIdleRoomDelaySec = value;
            }
        }

		/// <summary>
		/// Delay for auto decline invite
		/// </summary>
		public float GroupPlayAutoDeclineDelaySec
        {
            set
            {
                groupPlayAutoDeclineDelaySec = value;
            }
        }

		/// <summary>
		/// Delay for group play room timeout
		/// </summary>
		public int GroupPlayRoomTimeoutSec
        {
            set
            {
                groupPlayRoomTimeoutSec = value;
            }
        }
	}
}
