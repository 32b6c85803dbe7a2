/*
 * A sprite for one arena league. It holds the league value object, a current-league flag, a
 * requirement sprite, and text fields for the league label and name, required and trophy amounts,
 * rank label and amount, and weekly rewards. Callers feed it through three set-only properties and
 * a public RefreshDisplay. Reward list items have a tap handler and a data handler, the league
 * icon has an async void loader, Dispose is overridden, and IFastAccess is implemented explicitly
 * with a static token map.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Newtonsoft.Json;
using System.Collections.Generic;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Components;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;
using UserInterface.Managers;
using Game;
using System.Security.Cryptography;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Menus.Arena.Controls
{
    public class ArenaLeagueItem : Sprite, IFastAccess
    {
        private bool _isCurrentLeague;
        private Bridges.AsyncPVP.VO.ArenaLeagueVO _ArenaLeagueVO;
        private Components.TextBase tf_leagueLabel;
        private Components.TextBase tf_leagueName;
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_requirement;
        private Components.TextBase tf_required;
        private Components.TextBase tf_tropyAmount;
        private Components.TextBase tf_rankLabel;
        private Components.TextBase tf_rankAmount;
        private Components.TextBase tf_weeklyRewards;

        public Bridges.AsyncPVP.VO.ArenaLeagueVO ArenaLeagueVO
        {
            set
            {

            }
        }

        public bool IsCurrentLeague
        {
            set
            {

            }
        }

        public string RewardLabelStrID
        {
            set
            {

            }
        }

        public ArenaLeagueItem()
        {

        }

        /// <summary>
        /// Overrides the base Dispose, so base cleanup runs only if this override calls
        /// base.Dispose().
        /// </summary>
        public override void Dispose()
        {

        }

        private void RewardItemTapHandler(object sender, ListViewItemEventArgs e)
        {

        }

        public void RefreshDisplay()
        {

        }

        private void RewardItemDataHandler(object sender, ListViewItemEventArgs e)
        {

        }

        /// <summary>
        /// Declared async void, so the caller cannot await the icon load or catch exceptions it
        /// raises after its first await.
        /// </summary>
        async private void LoadLeagueIcon(ArenaLeagueVO data)
        {

        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
