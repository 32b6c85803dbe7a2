#region --- IMPORTS ---

using System.Collections.Generic;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using M = System.Runtime.CompilerServices.MethodImplAttribute;
using O = System.Runtime.CompilerServices.MethodImplOptions;


#endregion

namespace UserInterface
{
    /// <summary>
    /// Holds all action managers and controls the flow of the UI.
    /// </summary>
    public class RootAction : RootManager, IFastAccess
    {

        #region --- CONSTRUCTORS ---

        /// <summary>
        /// Constructs a new instance of RootAction.
        /// </summary>
        [M(O.NoInlining)]
        public RootAction()
            : base()
        {
        }

        #endregion
        #region --- METHODS (PROTECTED) ---

        /// <summary>
        /// Creates the bridges for this manager: a match's HUD attaches the multiplayer bridge,
        /// made as the meta root makes it (while the game's client and matchmaking run); the
        /// minimized chat the chat bridge.
        /// </summary>
        [M(O.NoInlining)]
        protected override void CreateBridges()
        {
            BridgesByType[typeof(UserInterface.Bridges.Chat.ChatBridge)] = new UserInterface.Bridges.Chat.ChatBridge();
            CreateMultiplayerBridge();
        }

        /// <summary>
        /// Creates the controls for this manager.
        /// </summary>
        [M(O.NoInlining)]
        protected override void CreateControls()
        {
            // The minimized chat shows the last message over the HUD, which shows and hides it.
            MinimizedChat = (Ixtarex.Engine.UI.Controls.Control)Library.CreateInstance(typeof(UserInterface.Controls.FreemiumBar.MinimizedChat).FullName, null);
            AddChild(MinimizedChat);
        }

        /// <summary>
        /// Public, unlike CreateControls, so code outside this class decides when these controls
        /// are built.
        /// </summary>
        [M(O.NoInlining)]
        public void CreateDelayedControls()
        {
        }

        /// <summary>
        /// Registers event handlers.
        /// </summary>
        [M(O.NoInlining)]
        protected override void InitiateFlow()
        {
            // A match's level (its MultiplayerComponent) shows the MOBA HUD once the match has
            // started, until then the MOBA loading screen (the match's two teams) when the
            // champion selection launched the game; any other fight the HUD.
            Game.MultiplayerComponent match = Stage.World.Root.GetComponent<Game.MultiplayerComponent>(true);
            if (match == null)
            {
                MenuStack.Push(typeof(UserInterface.Menus.HUD.HUD));
            }
            else if (match.IsGameStarted)
            {
                MenuStack.Push(typeof(UserInterface.Menus.HUD.MobaHUD));
            }
            else
            {
                if (UserInterface.Bridges.Multiplayer.MultiplayerBridge.Instance?.IsLaunchingGame == true)
                {
                    MenuStack.Push(typeof(UserInterface.Menus.Loading.MobaLoadingScreen));
                }
                match.OnStartMultiplayerGame -= MatchStartedHandler;
                match.OnStartMultiplayerGame += MatchStartedHandler;
            }
        }

        /// <summary>
        /// The match started: the MOBA HUD takes the MOBA loading screen's place, or shows over
        /// the top menu (the level's loading screen, which leaves by itself).
        /// </summary>
        [M(O.NoInlining)]
        private void MatchStartedHandler(object sender, System.EventArgs e)
        {
            ((Game.MultiplayerComponent)sender).OnStartMultiplayerGame -= MatchStartedHandler;
            if (MenuStack.Top is UserInterface.Menus.Loading.MobaLoadingScreen)
            {
                MenuStack.Switch(typeof(UserInterface.Menus.HUD.MobaHUD));
            }
            else
            {
                MenuStack.Push(typeof(UserInterface.Menus.HUD.MobaHUD));
            }
        }

        /// <summary>
        /// Registers Menus.
        /// </summary>
        [M(O.NoInlining)]
        protected override void RegisterMenus()
        {
            // The in-match HUDs (a fight's and a MOBA match's) and the loading screens stand in a
            // container of their own, made as their symbols would be.
            foreach (System.Type menuType in new[] { typeof(UserInterface.Menus.HUD.HUD), typeof(UserInterface.Menus.HUD.MobaHUD), typeof(UserInterface.Loading.LoadingScreen), typeof(UserInterface.Menus.Loading.MobaLoadingScreen), typeof(UserInterface.Menus.ActionResult.Victory) })
            {
                Sprite container = new Sprite();
                container.AddChild(Library.CreateInstance(menuType.FullName, null));
                MenuStack.RegisterMenuType(menuType, container);
            }

            // The fight's report, a pop-up of the result screen, and a mission's dialog over the HUD.
            foreach (System.Type popUpType in new[] { typeof(UserInterface.Menus.ActionResult.StatReport), typeof(UserInterface.Menus.SOLO.Controls.Dialog) })
            {
                Sprite container = new Sprite();
                container.AddChild(Library.CreateInstance(popUpType.FullName, null));
                PopUpStack.RegisterMenuType(popUpType, container);
            }
        }

        #endregion

        /// <summary>
        /// Public counterpart to the private preload methods below.
        /// </summary>
        [M(O.NoInlining)]
        public void ClearPreloaded()
        {
        }
        [M(O.NoInlining)]
        private void PreloadImage(string path)
        {
        }

        /// <summary>
        /// The PreloadImages overloads differ by parameter list. A single null argument binds to
        /// the string[] overload, the only one-parameter one.
        /// </summary>
        [M(O.NoInlining)]
        private void PreloadImages(string root, string folder)
        {
        }

        [M(O.NoInlining)]
        private void PreloadImages(string[] list)
        {
        }

        /// <summary>
        /// The loadout is a list of int values, unlike the path-based overloads above.
        /// </summary>
        [M(O.NoInlining)]
        private void PreloadImagesForActionPhase(List<int> loadout)
        {
        }

        /// <summary>
        /// Explicit implementation, reachable only through an IFastAccess reference.
        /// </summary>
        [M(O.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
