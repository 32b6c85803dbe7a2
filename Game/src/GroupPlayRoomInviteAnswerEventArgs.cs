using Ixtarex.Engine;
using Newtonsoft.Json.Linq;
using System;

namespace Game
{
    /// <summary>
    /// EventHandlerArgs class holding the answer to an invitation
    /// </summary>
    public class GroupPlayRoomInviteAnswerEventArgs : EventArgs
    {
        /// <summary>
        /// player that answered the invitation
        /// </summary>
        public string PlayerName;

        /// <summary>
        /// level of the player who answered the invitation
        /// </summary>
        public int PlayerLevel;

        /// <summary>
        /// avatar url of player
        /// </summary>
        public string Avatar;

        /// <summary>
        /// federation id of player
        /// </summary>
        public string FedId;

        /// <summary>
        /// answer given to the invitation
        /// </summary>
        public GameClientComponent.GroupInviteFriendStatus AnswerType;

        /// <summary>
        /// mode of invitation
        /// </summary>
        public GameMode Mode;

        /// <summary>
        /// room the invitation refers to
        /// </summary>
        public string RoomId;

        /// <summary>
        /// kind of invitation answered (sent as "inviteType"; GroupPlay when absent)
        /// </summary>
        public GameClientComponent.GroupInviteType InviteType;

        /// <summary>
        /// what became of an invitation, as the lobby shows it
        /// </summary>
        public enum InviteAnswerType
        {
            Accepted,
            Declined,
            Blocked,
            Busy,
            Expired,
            AlreadyJoined,
            Timeout,
            Withdrawn,
            Ready,
            Quit
        }

        /// <summary>
        /// the answer as the lobby shows it: a friend playing elsewhere is Busy, one who may not
        /// join is Blocked, any other decline is Declined
        /// </summary>
        public InviteAnswerType Answer
        {
            get
            {
                switch (AnswerType)
                {
                    case GameClientComponent.GroupInviteFriendStatus.Accepted:
                        return InviteAnswerType.Accepted;
                    case GameClientComponent.GroupInviteFriendStatus.DeclineInArena:
                    case GameClientComponent.GroupInviteFriendStatus.DeclineInMoba:
                    case GameClientComponent.GroupInviteFriendStatus.DeclineInGuildwar:
                        return InviteAnswerType.Busy;
                    case GameClientComponent.GroupInviteFriendStatus.DeclineNoInvite:
                    case GameClientComponent.GroupInviteFriendStatus.DeclineMobaModeLock:
                    case GameClientComponent.GroupInviteFriendStatus.DeclineMobaNoChampion:
                    case GameClientComponent.GroupInviteFriendStatus.DeclineCoopModeLock:
                    case GameClientComponent.GroupInviteFriendStatus.DeclineRevisionMissmatch:
                    case GameClientComponent.GroupInviteFriendStatus.DeclineRestrictedPlayer:
                    case GameClientComponent.GroupInviteFriendStatus.DeclineLowBR:
                        return InviteAnswerType.Blocked;
                    default:
                        return InviteAnswerType.Declined;
                }
            }
        }

        /// <summary>
        /// whether the answer takes the invited player into the inviter's party room (it accepted)
        /// </summary>
        public bool isGoingToPartyRoom
        {
            get { return Answer == InviteAnswerType.Accepted; }
        }

        /// <summary>
        /// create a new instance of answer details
        /// </summary>
        /// <param name="rawData">
        /// data which will be serialized into the instance
        /// </param>
        public GroupPlayRoomInviteAnswerEventArgs(JObject rawData)
        {
            PlayerName = (string)rawData["name"];
            FedId = (string)rawData["fedId"];
            AnswerType = (GameClientComponent.GroupInviteFriendStatus)(int)rawData["answer"];
            RoomId = (string)rawData["team"];
            if (rawData["inviteType"] != null)
                InviteType = (GameClientComponent.GroupInviteType)(int)rawData["inviteType"];
        }
    }
}
