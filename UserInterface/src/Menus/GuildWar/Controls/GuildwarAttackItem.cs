/*
 * Shows one past attack in a list: the attacker's name and level and a win or loss icon, all taken
 * from a matchup summary. The portrait URL is only stored, and the bounds are a fixed 322 by 67
 * rectangle.
 */
namespace UserInterface.Menus.GuildWar.Controls
{
	using System;
    using Game;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Geom;
    using UserInterface.Components;
    
	internal class GuildwarAttackItem : Sprite
    {
        private string _portrait;
        private TextBase tf_playerName;
        private TextBase tf_playerLevel;
        private BitmapBase mc_attackIcon;

        public Rectangle BoundsRect { get; private set; }

        public PlayerProfileComponent.MatchupAttackSummary Summery 
        {
            set 
            {
                if (value != null) 
                {
                    this.tf_playerName.Text = value.attackerName;
                    this.tf_playerLevel.Text = string.Format("{0}", value.attackerLevel);
                    // Frame 1 of the icon is shown for a win and frame 2 for anything else; a null
                    // summary leaves the old values in place.
                    mc_attackIcon.GotoAndStop(value.isWin ? 1 : 2);
                }
            }
        }

		public string PlayerPortrait 
        {
            set 
            {
                this._portrait = value;
            }
        }

		public GuildwarAttackItem()
        {
            this.BoundsRect = new Rectangle(0f, 0f, 322f, 67f);
        }
        
        private void resultItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }
        
        internal void RefreshDisplay()
        {
        }
    }
}
