using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Engine.UI.Diagnostics;
namespace Game
{
    public partial class GameClientComponent
    {

        /// <summary>
        /// Created with the instance, so it starts empty rather than null.
        /// </summary>
        private List<GroupPlayInvitationAnswer> pendingAnswers = new List<GroupPlayInvitationAnswer>();

        /// <summary>
        /// One queued answer: the status, the host's FedId and the room to join.
        /// </summary>
        private class GroupPlayInvitationAnswer
        {
            public GroupInviteFriendStatus AnswerType;
            public string FedId;
            public string RoomId;
        }

		/// <summary>
		/// The queued answers go out in the order they were queued; the queue is then empty.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ProcessInvitationQueue()
		{
			foreach (GroupPlayInvitationAnswer answer in pendingAnswers)
				SendGroupPlayInvitationAnswer(Authentication.Session.FedId, new Ixtarex.OnlinePlatform.Credential(answer.FedId), answer.RoomId, answer.AnswerType);
			pendingAnswers.Clear();
		}
	}
}
