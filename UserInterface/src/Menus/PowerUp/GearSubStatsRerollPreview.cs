/*
 * Defines a rerolled sub-stats preview popup and the parameter object that carries a
 * GearSubStatsRerollResponse to it. The popup holds labels for the old and the new main stats and
 * sub stats. It has paired handlers for choosing the old stats or the new ones: a touch handler
 * and a PopUpAnswer callback for each choice. It also has item-data handlers for the main-stat and
 * sub-stat lists and its own back-key handling.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;

namespace UserInterface.Menus.PowerUp
{
    /// <summary>
    /// Wraps one reroll response so that it can be handed to the popup as a single value.
    /// </summary>
    public class GearSubStatsRerollPreviewParam
    {
        private GearSubStatsRerollResponse _response;

        /// <summary>
        /// Write-only, so the wrapped response is read only through the field.
        /// </summary>
        public GearSubStatsRerollResponse Response
        {
            set { _response = value; }
        }

        public GearSubStatsRerollPreviewParam(GearSubStatsRerollResponse response)
        {
        }
    }

    public class GearSubStatsRerollPreview : PopUpMenu, IFastAccess
    {
        /// <summary>
        /// The parameter this popup was given, holding the reroll response it shows.
        /// </summary>
        private GearSubStatsRerollPreviewParam _param;
        /// <summary>
        /// Labels for the stats before the reroll; the tf_new labels below show the stats after it.
        /// </summary>
        private TextBase tf_oldMainStatsLabel;
        private TextBase tf_oldSubStatsLabel;
        private TextBase tf_newMainStatsLabel;
        private TextBase tf_newSubStatsLabel;
        private TextBase tf_title;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public GearSubStatsRerollPreview()
        {
        }

        protected override void Init()
        {
        }

        protected override void Destroy()
        {
        }

        protected override void RegisterFocusedListeners()
        {
        }

        protected override void UnregisterFocusedListeners()
        {
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
        }

        protected override void OnPop(object sender, EventArgs e)
        {
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
        }

        protected override void OnFocusOut(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Touch handler for keeping the old stats. OnOldStatsSelected takes a PopUpAnswer for the
        /// same choice.
        /// </summary>
        private void SelectOldOneTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void OnOldStatsSelected(object sender, PopUpAnswer args)
        {
        }

        /// <summary>
        /// The same pairing as above, for choosing the new stats instead of the old ones.
        /// </summary>
        private void SelectNewOneTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void OnNewStatsSelected(object sender, PopUpAnswer args)
        {
        }

        private void MainStatsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        private void SubStatsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        /// <summary>
        /// Overrides PopUpMenu's back-key handling for this popup.
        /// </summary>
        public override void OnBackKeyPress()
        {
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
