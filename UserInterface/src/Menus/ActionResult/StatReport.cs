/*
 * Shows a pop-up table of per-champion battle statistics for the fight that just ended. Init takes
 * the battle report from the result-screen arguments, finds the highest damage and healing across
 * all champions and sets the title texts. OnPush then binds the list view so that
 * ReportItemDataHandler fills one row per report entry, passing each champion's figures together
 * with those highest values. Closing by button or back key blocks input and closes the pop-up.
 */
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Components;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls;
using UserInterface.Controls.LevelUp;
using UserInterface.Menus.ActionResult.Controls;
using UserInterface.Utilities;
using Game;
using Ixtarex.Engine;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Gameplay;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.OnlinePlatform;
using Ixtarex.DeltaDNA;

namespace UserInterface.Menus.ActionResult
{
    class StatReport : PopUpMenu
    {
        // Initialization data
        private ResultScreenParams _resultScreenArgs;

        // Data
        Dictionary<ChampionVO, BattleReportComponent.ChampionReport> BattleReport;
        /// <summary>
        /// Highest damage and heal over all report entries, recomputed on each Init, and given to
        /// every row with that row's own value.
        /// </summary>
        private float maxDamage;
        private float maxHeal;

        // UI Controls
        private Sprite mc_background;
        private BitmapBase mc_glow;
        private TextBase tf_title;
        private TextBase tf_endTime;
        private ButtonBase mc_closeBtn;

        protected override void Init()
        {
            base.Init();

            mc_background = GetElement <Sprite>("mc_background");
            mc_glow = GetElement <BitmapBase>("mc_glow");
            tf_title = GetElement <TextBase>("tf_title");
            tf_endTime = GetElement <TextBase>("tf_endTime");

            BattleReport = _resultScreenArgs.BattleReport;
            maxDamage = 0.0f;
            maxHeal = 0.0f;

            // Both maxima start at zero, so they stay zero for an empty report or one with no
            // positive values. For example, damages of 300, 800 and 450 leave maxDamage at 800.
            foreach(KeyValuePair<ChampionVO, BattleReportComponent.ChampionReport> kvp in BattleReport)
            {
                if (maxDamage < kvp.Value.Damage)
                    maxDamage = kvp.Value.Damage;

                if (maxHeal < kvp.Value.Heal)
                    maxHeal = kvp.Value.Heal;
            }

            tf_title.StringID = "IDS_STATS_MATCH_SUMMARY";
            tf_endTime.StringID = "IDS_STATS_TIME";
        }

        protected override void Destroy()
        {
        }

        /// <summary>
        /// Defers to UnregisterFocusedListeners, so gaining focus leaves the close button's mouse
        /// input off and releases the input block.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            UnregisterFocusedListeners();
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            mc_closeBtn.MouseEnabled = false;
            BlockInput(false);
        }

        // Native callback (starting the View)
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            var loadoutData = Game.BattleReportComponent.GetPlayerBattleReport();
            ListView championReports = GetElement <ListView>("mc_bg.mc_championReport");
            // The list is optional in the layout; without it, no rows are bound.
            if (championReports != null)
            {
                // The handler is attached before ItemCount is set, so rows created for that count
                // can be filled by it. SelectedIndex -1 leaves no row selected.
                championReports.ItemData += ReportItemDataHandler;
                championReports.ItemCount = loadoutData.Count;
                championReports.SelectedIndex = -1;
            }
        }

        // Native callback (exiting the View)
        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);
        }

        // Native callback (transition from background to foreground state)
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            RegisterFocusedListeners();     // register focused listeners (delayed)
        }

        // Native callback (transition from foreground to background state)
        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);
            UnregisterFocusedListeners();
        }

        // Handler for ChampionReport population
        private void ReportItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            StatReportListItem resultScreenItem = e.DisplayItem as StatReportListItem;
            // ElementAt walks the dictionary from its start for each row, so row order follows the
            // dictionary's enumeration order.
            KeyValuePair<ChampionVO, BattleReportComponent.ChampionReport> reports = BattleReport.ElementAt(e.ItemIndex);

            // The last value is damage received minus healing: 500 received and 120 healed gives
            // 380.
            resultScreenItem.Init(reports.Key.HeroID, reports.Key.DisplayStar, 
                reports.Value.Damage, maxDamage, reports.Value.Heal, maxHeal, reports.Value.DmgReceived - reports.Value.Heal);
        }

        // Handler for when the close button has been pressed
        private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The button is switched off before input is blocked and the pop-up closes, so another
            // tap is not handled while closing.
            mc_closeBtn.MouseEnabled = false;
            BlockInput();
            Close();
        }

        public override void OnBackKeyPress()
        {
            // The back key takes the close-button path; the handler reads neither of its
            // arguments, so nulls are passed.
            CloseBtnTouchEndHandler(null, null);
        }
    }
}
