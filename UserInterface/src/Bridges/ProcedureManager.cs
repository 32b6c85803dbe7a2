using System;
using UserInterface.Managers;

namespace UserInterface.Bridges
{
    /// <summary>
    /// The UI's procedures: the request the player is asked now (an invitation, its answer, a wait), the
    /// screens a request opens and the commands that move between them.
    /// </summary>
    public static class ProcedureManager
    {
        /// <summary>
        /// The screen a request opens: the MOBA lobby, the champion selection, the invitation.
        /// </summary>
        public enum RequestType
        {
            RequestType_Moba,
            RequestType_ChampSelectionSingle,
            RequestType_MPInvite,
        }

        /// <summary>
        /// Back to the hub, to the choice of the game mode (the lobby's type), a pop-up closed, the screen
        /// on top left.
        /// </summary>
        public enum UICommandTypes
        {
            BACK_TO_MAINMENU,
            SELECT_LOBBY_TYPE,
            CLOSEPOPUPWINDOW,
            CANCEL,
        }

        /// <summary>
        /// The request the player is asked now; null when none.
        /// </summary>
        public static UserInterfaceRequest Request { get; set; }

        /// <summary>
        /// The request asked now stays with the procedure of that event name: it goes to the procedure's
        /// observers on the request's notification center.
        /// </summary>
        public static void Retain(string eventName)
        {
            Request?.Center?.PostNotification(eventName, Request, Request);
        }

        /// <summary>
        /// Opens the request's screen where the root registered it: the MOBA lobby (on the first league) or
        /// the champion selection.
        /// </summary>
        public static void OnRequest(RequestType type)
        {
            RootManager root = RootManager.Instance;
            switch (type)
            {
                case RequestType.RequestType_Moba:
                    root.routerManager.Route("UserInterface.Menus.MOBA.MobaLobby", new object[] { 0, null }, true);
                    break;
                case RequestType.RequestType_ChampSelectionSingle:
                    root.routerManager.Route("UserInterface.Menus.MOBA.MobaChampionSelection", new Menus.MOBA.MobaChampionSelectionParams { Mode = Multiplayer.MultiplayerBridge.Instance.MultiplayerGameMode }, true);
                    break;
            }
        }

        /// <summary>
        /// Moves between the screens: back to the hub, to the game-mode screen, a pop-up closed, the screen
        /// on top left.
        /// </summary>
        public static void OnUIRequest(UICommandTypes command)
        {
            RootManager root = RootManager.Instance;
            switch (command)
            {
                case UICommandTypes.BACK_TO_MAINMENU:
                    root.routerManager.RouteHomeMobile();
                    break;
                case UICommandTypes.SELECT_LOBBY_TYPE:
                    root.MenuStack.Push(Type.GetType("UserInterface.Menus.MOBA.MobaModeSelection"));
                    break;
                case UICommandTypes.CLOSEPOPUPWINDOW:
                    root.PopUpStack.Pop();
                    break;
                case UICommandTypes.CANCEL:
                    root.MenuStack.Pop();
                    break;
            }
        }
    }
}
