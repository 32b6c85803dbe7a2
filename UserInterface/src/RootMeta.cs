/*
 * A root manager built on RootManager whose overridden hooks fill its registries. CreateBridges
 * stores one instance per bridge in BridgesByType, keyed by the bridge's type. CreateControls then
 * adds the tutorial manager and initializes the tutorial bridge it looks up in that map, so
 * bridges must exist before controls. RegisterMenus wraps each menu and pop-up in its own Sprite
 * on MenuStack or PopUpStack, and InitiateFlow pushes FirstLoading as the first menu. The private
 * handlers tie a confirmation to opening the co-op menu.
 */
#region --- IMPORTS ---

using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Loading;
using UserInterface.Managers;
using UserInterface.Menus.Controls.Confirmation;
using UserInterface.Menus.HelperMenus.Confirmation;
using UserInterface.Menus.Main.Controls;
using UserInterface.Menus.Setting;
using UserInterface.Menus.SOLO.Adventure.Controls;
using UserInterface.Utilities;
using Ixtarex.DeltaDNA;
using System;
using M = System.Runtime.CompilerServices.MethodImplAttribute;
using O = System.Runtime.CompilerServices.MethodImplOptions;

#endregion

namespace UserInterface
{
    /// <summary>
    /// Holds all meta managers and controls the flow of the UI.
    /// </summary>
    public class RootMeta : RootManager, IFastAccess
    {
        #region --- MEMBERS ---

        #endregion

        #region --- CONSTRUCTORS ---

        /// <summary>
        /// Constructs a new instance of RootMeta.
        /// </summary>
        [M(O.NoInlining)]
        public RootMeta()
            : base()
        {
        }

        #endregion

        #region --- METHODS (PROTECTED) ---

        /// <summary>
        /// Creates the bridges for this manager.
        /// </summary>
        [M(O.NoInlining)]
        protected override void CreateBridges()
        {
            // The bridges the registered menus attach.
            BridgesByType[typeof(UserInterface.Bridges.Challenge.ChallengeBridge)] = new UserInterface.Bridges.Challenge.ChallengeBridge();
            // Each bridge is keyed by its own type, so lookups such as the tutorial one in
            // CreateControls fetch it with typeof and cast it back to that type.
            BridgesByType[typeof(Bridges.Tracking.TrackingBridge)] = new Bridges.Tracking.TrackingBridge();
            BridgesByType[typeof(Bridges.PlayerProfile.PlayerProfileBridge)] = new Bridges.PlayerProfile.PlayerProfileBridge();
            BridgesByType[typeof(Bridges.Chat.ChatBridge)] = new Bridges.Chat.ChatBridge();
            BridgesByType[typeof(Bridges.PlayerProfile.InventoryBridge)] = new Bridges.PlayerProfile.InventoryBridge();
            BridgesByType[typeof(Bridges.Gacha.GachaBridge)] = new Bridges.Gacha.GachaBridge();
            BridgesByType[typeof(Bridges.Research.ResearchBridge)] = new Bridges.Research.ResearchBridge();
            // Unlike the other bridges in this method, the inbox bridge gets Init called before it
            // is stored, so it is already initialized once registered.
            Bridges.Inbox.InboxBridge inboxBridge = new Bridges.Inbox.InboxBridge();
            inboxBridge.Init();
            BridgesByType[typeof(Bridges.Inbox.InboxBridge)] = inboxBridge;
            BridgesByType[typeof(Bridges.Gameplay.GameplayBridge)] = new Bridges.Gameplay.GameplayBridge();
            BridgesByType[typeof(Bridges.Mission.MissionBridge)] = new Bridges.Mission.MissionBridge();
            BridgesByType[typeof(Bridges.Tutorial.TutorialBridge)] = new Bridges.Tutorial.TutorialBridge();
            BridgesByType[typeof(Bridges.Animation.AnimationBridge)] = new Bridges.Animation.AnimationBridge();
            // The multiplayer bridge comes from the inherited CreateMultiplayerBridge helper
            // rather than from a direct entry here.
            CreateMultiplayerBridge();
            BridgesByType[typeof(Bridges.Quest.QuestBridge)] = new Bridges.Quest.QuestBridge();
            BridgesByType[typeof(Bridges.AsyncPVP.AsyncPVPBridge)] = new Bridges.AsyncPVP.AsyncPVPBridge();
            BridgesByType[typeof(Bridges.LiveOps.LiveOpsBridge)] = new Bridges.LiveOps.LiveOpsBridge();
            BridgesByType[typeof(Bridges.ChinaSpecifics.ChinaSpecificsBridge)] = new Bridges.ChinaSpecifics.ChinaSpecificsBridge();
        }

        /// <summary>
        /// The tutorial, which its bridge joins (on the stage, it puts itself over the root), then
        /// the meta controls.
        /// </summary>
        [M(O.NoInlining)]
        protected override void CreateControls()
        {
            // Created from its full type name through Library, like the menus, then stored in
            // ControlsByType so it can be found by type.
            TutorialManager tutorial = (TutorialManager)Library.CreateInstance(typeof(TutorialManager).FullName, null);
            ControlsByType[typeof(TutorialManager)] = tutorial;
            // The tutorial manager becomes a child of the root before the bridge's Init call below
            // and before base.CreateControls runs.
            AddChild(tutorial);
            ((Bridges.Tutorial.TutorialBridge)BridgesByType[typeof(Bridges.Tutorial.TutorialBridge)]).Init();

            // Runs after the tutorial setup, so any controls the base creates are added after the
            // tutorial manager.
            base.CreateControls();
        }

        /// <summary>
        /// Regitsters event handlers.
        /// </summary>
        [M(O.NoInlining)]
        protected override void InitiateFlow()
        {
            // FirstLoading is the first entry RegisterMenus gives MenuStack, so this push depends
            // on RegisterMenus having run first.
            MenuStack.Push(typeof(FirstLoading));
        }

        /// <summary>
        /// Registers Menus.
        /// </summary>
        [M(O.NoInlining)]
        protected override void RegisterMenus()
        {
            // Each menu stands in a container of its own, made as its symbol would be.
            foreach (Type menuType in new[] { typeof(FirstLoading), typeof(LoadingScreen), typeof(UserInterface.Menus.Main.Main), typeof(UserInterface.Menus.Challenge.Challenge), typeof(UserInterface.Menus.Coop.CoopMain), typeof(UserInterface.Menus.Debug.Cheat.Cheat), typeof(UserInterface.Menus.Guild.Guild), typeof(UserInterface.Menus.Guild.JoinGuild), typeof(UserInterface.Menus.Guild.CreateGuild), typeof(UserInterface.Menus.Gacha.Gacha), typeof(UserInterface.Menus.Social.Social), typeof(UserInterface.Menus.ActivityJournal.Achievements), typeof(UserInterface.Menus.ActivityJournal.DailyQuests), typeof(UserInterface.Menus.Inbox.Inbox), typeof(UserInterface.Menus.Leaderboards.Leaderboards), typeof(Ixtarex.Engine.UI.Diagnostics.DebugMenu), typeof(UserInterface.Menus.SOLO.Adventure.Adventure), typeof(UserInterface.Menus.Research.Research), typeof(UserInterface.Menus.Inventory.ElixirLab), typeof(UserInterface.Menus.PowerUp.GearPowerUp), typeof(UserInterface.Menus.Setting.Setting), typeof(UserInterface.Menus.Setting.CustomerCare), typeof(UserInterface.Menus.MOBA.MobaModeSelection), typeof(UserInterface.Menus.MOBA.MobaLobby), typeof(UserInterface.Menus.MOBA.MobaChampionSelection), typeof(UserInterface.Menus.Arena.Arena), typeof(UserInterface.Menus.PowerUp.PowerUp) })
            {
                // A fresh container for each type, so every menu instance has its own parent and
                // each registered type maps to exactly one container.
                Sprite container = new Sprite();
                // The instance is made from the type's namespace-qualified name, so that name must
                // be one Library can create.
                container.AddChild(Library.CreateInstance(menuType.FullName, null));
                MenuStack.RegisterMenuType(menuType, container);
            }

            // The pop-ups likewise, on the pop-up stack (the rush confirmation the adventure's missions ask).
            foreach (Type popUpType in new[] { typeof(UserInterface.Menus.Help.Help), typeof(UserInterface.Menus.Chat.Chat), typeof(CaptchaPopUp), typeof(UserInterface.Menus.Wallet.Wallet), typeof(UserInterface.Menus.Guild.ChangeMessagePopup), typeof(UserInterface.Menus.Redeem.RedeemCode), typeof(UserInterface.Menus.Inventory.GearSell), typeof(UserInterface.Menus.Inventory.ChampionPreview), typeof(UserInterface.Controls.Social.PlayerProfilePopUp), typeof(UserInterface.Menus.TeamSelection.SetTeamLeader), typeof(UserInterface.Menus.PowerUp.PowerUpResult), typeof(UserInterface.Menus.MOBA.MobaMatchmaking), typeof(UserInterface.Menus.SOLO.Controls.RushConfirmationPopUp) })
            {
                // Same pattern as the menus, but registered on PopUpStack, which keeps pop-ups
                // apart from the main menus.
                Sprite container = new Sprite();
                container.AddChild(Library.CreateInstance(popUpType.FullName, null));
                PopUpStack.RegisterMenuType(popUpType, container);
            }
        }

        #endregion

        #region --- METHODS (PRIVATE) ---

        [M(O.NoInlining)]
        private void OnCOOPEventInitialized(object param)
        {
        }

        [M(O.NoInlining)]
        private void CrmRefreshedHandler(object sender, EventArgs e)
        {
            // Every run of this handler adds OpenCoopMenu to the confirmation's ActionConfirmed,
            // so confirming pushes the co-op menu.
            ConfirmationsMenu.CrmReday.ActionConfirmed += OpenCoopMenu;
        }

        /// <summary>
        /// Opens the co-op menu (Menus/Coop/CoopMain, named while its file is out of the build).
        /// </summary>
        [M(O.NoInlining)]
        private void OpenCoopMenu(object sender, EventArgs e)
        {
            // Type.GetType with a namespace-qualified name and no assembly searches only the
            // calling assembly and the core library. The name is the same type RegisterMenus lists
            // with typeof.
            MenuStack.Push(Type.GetType("UserInterface.Menus.Coop.CoopMain"));
        }

        /// <summary>
        /// Explicit implementation, reachable only through an IFastAccess reference.
        /// </summary>
        [M(O.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        #endregion
    }
}
