using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Bridges.Multiplayer;

namespace UserInterface.Managers
{
    /// <summary>
    /// The gameplay a screen may route the player to.
    /// </summary>
    public enum GameplayContext
    {
        MOBA,
    }

    /// <summary>
    /// Where a multiplayer match stands as the player is routed to it.
    /// </summary>
    public enum MatchStatus
    {
        WAITING_TO_JOIN_GUILD_MATCH,
    }

    /// <summary>
    /// Routes the player between the root's screens: a page by its menu's name (on the menu stack, else on
    /// the pop-up stack, where it is registered), home, a gameplay, a match, the store.
    /// </summary>
    public class RouterManager
    {
        private readonly RootManager _root;

        public RouterManager(RootManager root)
        {
            _root = root;
        }

        /// <summary>
        /// Takes the menu off the stack it tops.
        /// </summary>
        public void Pop(Menu menu)
        {
            if (_root.PopUpStack.Top == menu)
                _root.PopUpStack.Pop();
            else if (_root.MenuStack.Top == menu)
                _root.MenuStack.Pop();
        }

        /// <summary>
        /// Back to the home screen (the hub): every screen above it leaves.
        /// </summary>
        public void RouteHomeMobile()
        {
            _root.MenuStack.PopAllAbove(Type.GetType("UserInterface.Menus.Main.Main"));
        }

        /// <summary>
        /// Opens the page of that name (its menu's full or short type name) with the params, over the
        /// current screen or in its place; a page the root registered no menu for opens nothing.
        /// </summary>
        public void RoutePage(string[] routerKeys, string[] pageKeys, string page, bool keepCurrent = true, Dictionary<string, object> pushParams = null)
        {
            Route(page, pushParams, keepCurrent);
        }

        /// <summary>
        /// Routes the player into a gameplay: for the MOBA, the multiplayer bridge's party room is entered
        /// in the MOBA mode, the MOBA lobby opens (where registered) on the league the params name
        /// (leagueIndex, the first one when none) and the party goes to the matchmaker.
        /// </summary>
        public void RouteGameplayContext(GameplayContext context, Dictionary<string, object> pushParams)
        {
            switch (context)
            {
                case GameplayContext.MOBA:
                    MultiplayerBridge bridge = MultiplayerBridge.Instance;
                    bridge.MultiplayerGameMode = GameMode.MOBA;
                    bridge.EnterPartyRoomRequest(null);
                    object leagueIndex;
                    pushParams.TryGetValue("leagueIndex", out leagueIndex);
                    Route("UserInterface.Menus.MOBA.MobaLobby", new object[] { leagueIndex ?? 0, null }, true);
                    bridge.FindArenaBattle(null);
                    break;
            }
        }

        /// <summary>
        /// Routes the player to the match being joined: the message shows on the notification banner while
        /// the multiplayer bridge searches the match; the match's screens open as the bridge hears of it.
        /// </summary>
        public void RouteMultiplayerMatch(string message, Dictionary<string, object> pushParams, bool keepCurrent, MatchStatus status)
        {
            (_root.ControlsByType.GetValueOrDefault(typeof(Controls.NotificationManager.NotificationManager)) as Controls.NotificationManager.NotificationManager)?.DisplayText(message, 0f);
            if (status == MatchStatus.WAITING_TO_JOIN_GUILD_MATCH)
                MultiplayerBridge.Instance.FindArenaBattle(null);
        }

        /// <summary>
        /// Opens the store of in-app purchases (its page, Shop).
        /// </summary>
        public void RouteIAP(Dictionary<string, object> pushParams)
        {
            Route("Shop", pushParams, true);
        }

        /// <summary>
        /// Opens the registered menu of that name (full or short type name) with the param, over the current
        /// screen or in its place; none registered under the name, nothing opens.
        /// </summary>
        internal void Route(string page, object param, bool keepCurrent)
        {
            foreach (MenuStack stack in new[] { _root.MenuStack, _root.PopUpStack })
            {
                Type menuType = stack.RegisteredMenuTypes.FirstOrDefault(type => type.FullName == page || type.Name == page);
                if (menuType == null)
                    continue;
                if (keepCurrent)
                    stack.Push(menuType, param);
                else
                    stack.Switch(menuType, param);
                return;
            }
        }
    }
}
