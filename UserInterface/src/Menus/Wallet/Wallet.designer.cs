using System;
using System.Linq;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.DataList;
using Game;

namespace UserInterface.Menus.Wallet
{
    public partial class Wallet
    {
        /// <summary>
        /// The wallet: one item a currency of the profile.
        /// </summary>
        private DataList currencies_il;

        /// <summary>
        /// The champions that can be acquired, one item a hero.
        /// </summary>
        private DataList champions_il;

        /// <summary>
        /// Closes the wallet.
        /// </summary>
        private ButtonBase btn_close;

        /// <summary>
        /// The heroes of the game's table that the profile doesn't own yet.
        /// </summary>
        private void RefreshChampionList()
        {
            var owned = _playerProfile.PlayerProfile.Heroes.Select(hero => hero.HeroID).ToList();
            champions_il.Data = GameDatabase.Instance.Heroes.Where(hero => !owned.Contains(hero.HeroID)).Select(hero => new ChampionsVO { HeroData = hero }).ToList();
        }

        /// <summary>
        /// An item shows its champion's id.
        /// </summary>
        private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ((ItemRenderer)e.ItemRenderer).Feeder = new TextBase { Text = ((ChampionsVO)e.Data).HeroData.HeroID };
        }

        /// <summary>
        /// A tap on a champion takes it into the profile: a new hero of its id joins the profile's
        /// heroes, as the game's hero rewards give one.
        /// </summary>
        private void ChampionsItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            _playerProfile.PlayerProfile.AddHeroById(((ChampionsVO)e.Data).HeroData.HeroID);
            RefreshChampionList();
        }
    }
}
