/*
 * Shows a panel describing the next arena league: its name, the trophies it requires, its rank
 * range and a weekly rewards title. ArenaLeagueVO only stores its value, while League stores its
 * value and calls RefreshData, so ArenaLeagueVO has to be set first or the refresh returns without
 * drawing. RefreshData takes the minimum points from the league itself and the rank range from the
 * ArenaTableComponent found on the world root.
 */
using System;
using System.Text;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.OnlinePlatform;


using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Managers;
using UserInterface.Controls.CommonMisc;

using Ixtarex.Engine.UI.Flash.Geom;
using Game;

namespace UserInterface.Menus.Arena.Controls
{
    [FastAccessProvider]
    public class ArenaNextLeagueReward : Sprite
    {

        private ArenaLeagueVO _arenaLeagueVO;
        private Game.ArenaTableComponent.LeagueInfo _league;
        private TextBase tf_nextLeague;
        private TextBase tf_leagueName;
        private TextBase tf_required;
        private TextBase tf_tropyAmount;
        private TextBase tf_rankLabel;
        private TextBase tf_rankAmount;
        private TextBase tf_weeklyRewards;

        public ArenaLeagueVO ArenaLeagueVO
        {
            set
            {
                _arenaLeagueVO = value;
            }
        }

        public Game.ArenaTableComponent.LeagueInfo League
        {
            set
            {
                _league = value;
                RefreshData();
            }
        }

        public ArenaNextLeagueReward() : base()
        {
            InitSymbols();
            this.tf_nextLeague.Cast<TextBase>();
            this.tf_leagueName.Cast<TextBase>();
            this.tf_required.Cast<TextBase>();
            this.tf_tropyAmount.Cast<TextBase>();
            this.tf_rankLabel.Cast<TextBase>();
            this.tf_rankAmount.Cast<TextBase>();
            this.tf_weeklyRewards.Cast<TextBase>();

            AddedToStage += AddedToStageHandler;
            RemovedFromStage += RemovedFromStageHandler;
        }
        private void AddedToStageHandler(object sender, EventArgs e)
        {

        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {

        }

        private void RewardItemTapHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
        }

        public void RefreshData()
        {
            // Both the record and the league are needed; with either missing, the texts stay as
            // before.
            if (_arenaLeagueVO == null || _league == null)
                return;

            tf_nextLeague.SetText(LocalizationManager.GetString(ConstantsLoc.ARENAVIRTUALITEM_NEXT_LEAGUE));
            tf_required.SetText(LocalizationManager.GetString(ConstantsLoc.ARENAVIRTUALITEM_REQUIRED));
            // The league's MinimumPoints is formatted with the VALUE_X_WHOLE display string.
            tf_tropyAmount.SetText(LocalizationManager.GetStringForDisplay(ConstantsLoc.VALUE_X_WHOLE, _league.MinimumPoints, true));

            //Rank
            tf_rankLabel.SetText(LocalizationManager.GetString(ConstantsLoc.GENERAL_RANK));

            // The rank range is computed from the full league table held by this component
            // together with the current league.
            ArenaTableComponent component = RootManager.Instance.Stage.World.Root.GetComponent<ArenaTableComponent>(true);
            tf_rankAmount.SetText(LocalizationManager.GetStringForDisplay(ConstantsLoc.VALUE_X_WHOLE,UserInterfaceHelper.GetArenaLeagueRange(component.Leagues, _league), true));

            // The name is written only if the cast of the field succeeds.
            if (tf_leagueName.Cast<TextBase>() != null)
            {
                tf_leagueName.SetText(UserInterfaceHelper.GetArenaLeagueNameLocalized(_league));
            }

            tf_weeklyRewards.SetText(LocalizationManager.GetString(ConstantsLoc.WEEKLY_REWARDS));

        }

        private void RewardItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
        }

        public void RefreshDisplay()
        {
        }

    }

}
