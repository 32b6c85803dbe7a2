using System;
using Game;
using UserInterface.Controls.GenericAlert;

namespace UserInterface.Bridges.Multiplayer
{
    public partial class MultiplayerBridge
    {
        /// <summary>
        /// Invitations received and not yet handled, as the lobby shows their count.
        /// </summary>
        public int ReceivedInvitationCount { get; private set; }

        /// <summary>
        /// The last matchmaking message (e.g. the search was cancelled).
        /// </summary>
        public string MatchMessage { get; private set; }

        /// <summary>
        /// How often the multiplayer tutorial still highlights the mode guide (0: not highlighted).
        /// </summary>
        public int ModeGuideHighlight { get; private set; }

        /// <summary>
        /// Whether the lobby shows its navigation (back and home).
        /// </summary>
        public bool IsNavigationViewVisible { get; private set; }

        /// <summary>
        /// Whether the cancel button of the matchmaking screen is active.
        /// </summary>
        public bool IsCancelButtonActive { get; private set; }

        void _gameClientComponent_WaitingForReady(object sender, EventArgs e)
        {
            DisplayWaitingForReadyScreen();
        }

        void SetModeGuideHighlight(int count)
        {
            ModeGuideHighlight = count;
        }

        /// <summary>
        /// The answer to the enter-party-room request: once it succeeded the room's info is asked for
        /// and handed to OnRoomInfoCallback.
        /// </summary>
        void EnterPartyRoomRequestResponse(UserInterfaceRequestResponse response)
        {
            if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
                GetRoomInfoRequest(null);
        }

        void WaitingForReadyStateUpdated(bool isWaitingForReady)
        {
            if (OnWaitingForReadyChanged != null)
                OnWaitingForReadyChanged(isWaitingForReady);
        }

        void SetupNavigationView(bool isVisible)
        {
            IsNavigationViewVisible = isVisible;
        }

        void SetIntermediateCanvasCancelButtonActive(bool isActive)
        {
            IsCancelButtonActive = isActive;
        }

        void UpdateReceivedInvitationCount()
        {
            ReceivedInvitationCount = _receivedInvitations.Count;
        }

        /// <summary>
        /// The answer to an invitation alert: the next queued invitation is handled.
        /// </summary>
        void alertManagerIntermediateCanvasCallback(object sender, PopUpAnswer answer)
        {
            ProcessInvitation(null);
            UpdateReceivedInvitationCount();
        }

        /// <summary>
        /// The room takes the players parsed last; with notify, OnGroupRoomUpdated hears of it.
        /// </summary>
        void GroupPlayRoomInfoUpdated(bool notify)
        {
            currentRoom.Players = playersUserTeam;
            if (notify && OnGroupRoomUpdated != null)
                OnGroupRoomUpdated(currentRoom);
            MobaLobbyRefreshCallback?.Invoke(currentRoom.Players);
        }

        void OnMatchmessageChanged(string message)
        {
            MatchMessage = message;
        }

        /// <summary>
        /// A member of the room answered (withdrew, got ready, quit): the lobby hears of it with the
        /// room as it stands.
        /// </summary>
        void NotificationReceived(object notification)
        {
            if (OnRoomInfoCallback != null)
                OnRoomInfoCallback(currentRoom);
        }
    }
}
