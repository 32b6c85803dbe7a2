/*
 * Shows a tooltip listing champions as hero badges for the best-record display on the victory
 * screen. RefreshData stores the champion list and sets the tooltip's text and size. Show binds a
 * list view to that list, and each row's badge is filled from the champion at its index.
 */
using System.Collections.Generic;
using UserInterface.Components;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Utilities;
using UserInterface.Controls.CommonMisc;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine;

namespace UserInterface.Menus.ActionResult
{
    class VictoryBestRecordTooltip : SimpleTooltip
    {
        public void RefreshData(List<ChampionVO> champions, string title)
        {
            _champions = champions;
            SetSimpleTooltipData("items", "IDS_STATIC_TEXT_VICTORY_SAMEGAME_TOOLTIP_BEST", 480.0f, 72.0f);       
        }

        public override void Show()
        {
            // Returns while already visible, so the list is set up only when the tooltip goes from
            // hidden to shown.
            if (Visible == true)
            {
                return;
            }

            // Orthodox children setup for ListView
            ListView champions_ListView = this.GetElement<ListView>("mc_bg.items_holder.mc_champions");
            // The row count comes from the list stored by RefreshData, which must be called before
            // Show.
            champions_ListView.ItemCount = _champions.Count;
            champions_ListView.ItemData += ChampionsItemDataHandler;

            base.Show();
        }

        // Handler for Champion List population
        private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            HeroBadge item = e.DisplayItem as HeroBadge;

            // The badge gets -1 for both numeric arguments, its details are updated from the same
            // champion, and pass-through is turned off so the badge handles its own touches.
            item.InitHeroBadge(_champions[e.ItemIndex],-1, -1, false);
            item.UpdateBadgeDetail(_champions[e.ItemIndex], null, true, false);
            item.AllowPassThrough = false;
        }

        private List<ChampionVO> _champions;
    }
}
