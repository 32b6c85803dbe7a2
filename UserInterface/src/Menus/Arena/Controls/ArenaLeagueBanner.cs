/*
 * Shows a league banner that writes the player's name, level, trophies, rank and league name into
 * text fields, each through its own setter. The int setters compare against the stored value and
 * write text only on a change; the stored values start at 0, so assigning 0 first leaves the field
 * as the symbol drew it. RefreshData copies the player name from ArenaLeagueVO and localizes the
 * rewards label, doing nothing when no ArenaLeagueVO has been set. Setting Root ignores the value
 * and just calls RefreshData, so ArenaLeagueVO must be set before it.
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
using UserInterface.Menus.Arena;

using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Menus.Arena.Controls
{
    [FastAccessProvider]
    public partial class ArenaLeagueBanner : Sprite
    {

        private int _playerLevel;
        private int _PVPtrophyAmount;
        private int _PVPRank;
        /// <summary>
        /// Source for RefreshData; its setter stores the record without redrawing.
        /// </summary>
        private ArenaLeagueVO _arenaLeagueVO;

        private TextBase tf_playerName;
        private TextBase tf_playerLevel;
        private TextBase tf_pvpTrophies;
        private TextBase tf_pvpRank;
        private TextBase tf_currentLeague;
        private TextBase tf_leagueName;
        private TextBase tf_rewardLabel;

        public ArenaLeagueVO ArenaLeagueVO
        {
            set
            {
                _arenaLeagueVO = value;
            }
        }

        public Managers.RootManager Root
        {
            set
            {
                RefreshData();
            }
        }


        public string Avatar
        {
            set
            {

            }
        }

        public string LeagueIcon
        {
            set
            {

            }
        }

        public string LeagueNameStrId
        {
            set
            {
                // The value is shown as given, without localization.
                tf_leagueName.SetText(value);
            }
        }

        public string PlayerName
        {
            set
            {
                tf_playerName.SetText(value);


            }
        }

        public int PlayerLevel
        {
            set
           {
                if (_playerLevel != value)
                {

                    _playerLevel = value;
                    tf_playerLevel.SetText(_playerLevel.ToString());
                }
            }
        }

        public int PVPtrophyAmount
        {
            set
        {
                if (_PVPtrophyAmount != value)
                {

                    _PVPtrophyAmount = value;
                    tf_pvpTrophies.SetText(_PVPtrophyAmount.ToString());
                }
            }
        }

        public int PVPRank
        {
            set
            {
                if (_PVPRank != value)
                {

                    _PVPRank = value;
                    tf_pvpRank.SetText(_PVPRank.ToString());
                }
            }
        }

        public ArenaLeagueBanner()
            : base()
        {
            InitSymbols();
            this.tf_playerName.Cast<TextBase>();
            this.tf_playerLevel.Cast<TextBase>();
            this.tf_pvpTrophies.Cast<TextBase>();
            this.tf_pvpRank.Cast<TextBase>();
            this.tf_currentLeague.Cast<TextBase>();
            this.tf_leagueName.Cast<TextBase>();
            this.tf_rewardLabel.Cast<TextBase>();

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

            // With no record nothing changes, and the fields keep their earlier values.
            if (_arenaLeagueVO == null)
                return;

            // Goes through the PlayerName setter into tf_playerName; the level, trophy and rank
            // fields are not filled from the record here.
            PlayerName = _arenaLeagueVO.playerName;
            Avatar = _arenaLeagueVO.avatar;
            tf_rewardLabel.SetText(LocalizationManager.GetString(Constants.REWARDS));

        }

        private void RewardItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {

        }
    }

}
