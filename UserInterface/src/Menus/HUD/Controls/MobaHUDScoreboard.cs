  /*
   * Shows the match scoreboard: a row type that holds text fields for one player's name, kills,
   * deaths, assists and level, and a container that keeps the blue and red team member lists. Show
   * and Hide only toggle Visible. RefreshAnchoring centres the board horizontally on the HUD's
   * default stage width rather than the current stage. Each team has its own item-data handler,
   * which fills that team's rows.
   */
  using System.Collections.Generic;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

using Game;

using UserInterface.Components;

namespace UserInterface.Menus.HUD.Controls
{
    /// <summary>
    /// One row of the scoreboard, filled from a single PlayerComponent.
    /// </summary>
    class MobaHUDScoreboardItem : Sprite, IFastAccess
    {
        private Sprite mc_background;
        private TextBase tf_playerName;
        private TextBase tf_kill;
        private TextBase tf_death;
        private TextBase tf_assist;
        private TextBase tf_level;

        public MobaHUDScoreboardItem()
        {
        }

        public void RefreshData(PlayerComponent playerComponent)
        {

        }

        #region ASSET_BUNDLES_GENERATED_CODE - D0 NOT EDIT OR MOVE THIS REGION

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        #endregion
	}

	class MobaHUDScoreboard : ContainerBase, IFastAccess
    {
        /// <summary>
        /// Each team's members are kept in their own list, so that team's handler can index its
        /// rows against it.
        /// </summary>
        private List<PlayerComponent> _blueMembers;
        private List<PlayerComponent> _redMembers;
        private Sprite mc_background;

        /// <summary>
        /// Runs InitSymbols so the background and other symbol fields exist before listeners are
        /// registered.
        /// </summary>
        public MobaHUDScoreboard()
        {
            InitSymbols();
        }

        protected override void RegisterEventListeners()
        {
            // Calling the base first keeps the container's own listeners registered alongside this
            // class's.
            base.RegisterEventListeners();

        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
        }

        private void BlueTeamItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        private void RedTeamItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        /// <summary>
        /// Only toggles Visible. The container's own show behaviour is not run.
        /// </summary>
        override public void Show()
        {
            Visible = true;
        }

        override public void Hide()
        {
            Visible = false;
        }

        /// <summary>
        /// Keeps the scoreboard centred on the width the HUD is laid out for.
        /// </summary>
        public void RefreshAnchoring()
        {
            // Centres against the fixed HUD width, not the live stage, and uses the board's
            // current Width, so call this again after the width changes. For example, a stage
            // width of 1280 and a board 400 wide give X = (1280 − 400) × 0.5 = 440. A board wider
            // than the stage gets a negative X.
            X = (HUD.DEFAULT_STAGE_WIDTH - Width) * 0.5f;
        }

        private void StageTouchEndHandler(System.Object sender, TouchEventArgs touchEvent)
        {
        }

        public void RefreshData(MultiplayerComponent multiplayerComponent)
        {
        }

        #region ASSET_BUNDLES_GENERATED_CODE - D0 NOT EDIT OR MOVE THIS REGION

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        #endregion
	}
	}
