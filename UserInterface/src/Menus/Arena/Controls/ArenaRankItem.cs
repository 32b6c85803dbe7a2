/*
 * Shows an arena leaderboard row, holding text fields for user name, level, rank and score plus a
 * battle rating control. Setting ItemVO is how data comes in: it stores the rank record and calls
 * RefreshDisplay.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.OnlinePlatform;


using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.Leaderboard.VO;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.FreemiumBar.Controls;

using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Menus.Arena.Controls
{
    [FastAccessProvider]
    public class ArenaRankItem : Sprite
    {
        private bool _isPlayer;
        private RankVO _itemVO;

        // Controls
        private TextBase tf_userName;
        private TextBase tf_level;
        private TextBase tf_rank;
        private TextBase tf_score;
        private BattleRating mc_battleRating;
        private TextBase tf_alias;

        public bool IsGuild
        {
            set
            {
            }
        }

        public RankVO ItemVO
        {
            set
            {
                _itemVO = value;
                RefreshDisplay();
            }
        }

        public Rectangle BoundsRect { get; private set; }

        public bool IsPlayer
        {
            set
            {
            }
        }

        public ArenaRankItem() : base()
        {
            this.tf_userName.Cast<TextBase>();
            this.tf_level.Cast<TextBase>();
            this.tf_rank.Cast<TextBase>();
            this.tf_score.Cast<TextBase>();

            this.mc_battleRating.Cast<BattleRating>();
        }

        public async void RefreshDisplay()
        {
        }
    }
}
