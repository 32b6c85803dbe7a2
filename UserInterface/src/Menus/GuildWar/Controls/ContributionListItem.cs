/*
 * Displays one row of a clan contribution list: a member's name, level, win and loss counts,
 * contribution and reward. Most setters write their text field straight away. RefreshDisplay runs
 * when the row is added to the stage; it decides which fields and icons are visible and loads the
 * portrait from the stored URL. A portrait set after that only appears once RefreshDisplay runs
 * again.
 */
namespace UserInterface.Menus.GuildWar.Controls
{
	using System;
	using Game;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Geom;
    using Ixtarex.OnlinePlatform;
    using UserInterface.Managers;
    using UserInterface.Components;
    using UserInterface.Utilities;
    
	internal class ContributionListItem : Sprite
    {
        private float _contribution;
        
        private ClanMember _playerInfo;
        
        private string _portrait;
        
        private int _rewards;
        private TextBase tf_userName;
        private TextBase tf_win;
        private TextBase tf_loss;
        private TextBase tf_contributionLabel;
        private TextBase tf_contribution;
        private TextBase tf_level;
        private TextBase tf_reward;
        private BitmapBase mc_rewardIcon;

        /// <summary>
        /// A fixed 319 by 67 area at the origin, set in the constructor and only readable from
        /// outside.
        /// </summary>
        public Rectangle BoundsRect { get; private set; }

        public float Contribution 
        {
            set 
            {
                this._contribution = value;
                // Convert.ToInt32 rounds the float to the nearest integer, with halves going to
                // the even neighbour, so 1234.6 shows as 1235 and 2.5 as 2.
                this.tf_contribution.Text = string.Format("{0}", Utils.FormatInteger(Convert.ToInt32(value), string.Empty));
            }
        }

        public GuildwarInfo.CombatStats CombatStat 
        {
            set 
            {
                // A null value is ignored and leaves the previous win and loss text in place.
                if (value != null) 
                {
                    this.tf_win.Text = string.Format("{0}", Utils.FormatInteger(value.winnings, string.Empty));
                    this.tf_loss.Text = string.Format("{0}", Utils.FormatInteger(value.losses, string.Empty));
                }
            }
        }

		public ClanMember PlayerInfo
        {
            set 
            {
                // This is a reference comparison, so assigning the same member object again skips
                // all the text updates.
                if (this._playerInfo != value) 
                {
                 	this._playerInfo = value;
                 	this.tf_userName.Text = this._playerInfo.Name;
                   	// Only the URL is stored here; the bitmap itself is loaded in RefreshDisplay.
                   	this.PlayerPortrait = this._playerInfo.AvatarUrl;
                   	this.tf_level.Text = this._playerInfo.Level.ToString();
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

        public string PlayerName 
        {
            set 
            {
                this.tf_userName.Text = value;
            }
        }

        public int Rewards 
        {
            get
            {
                return this._rewards;
            }
            internal set 
            {
                this._rewards = value;
                this.tf_reward.Text = string.Format("{0}", Utils.FormatInteger(this._rewards, string.Empty));
            }
        }

		public ContributionListItem()
        {
            this.BoundsRect = new Rectangle(0f, 0f, 319f, 67f);
            this.AddedToStage += new EventHandler(this.OnAddedToStageHandler);
            this.RemovedFromStage += new EventHandler(this.onRemovedFromStageHandler);
        }
        
        private void OnAddedToStageHandler(object sender, EventArgs e)
        {
           	this.RefreshDisplay();
        }

        private void onRemovedFromStageHandler(object sender, EventArgs e)
        {
        }
        
        private void UpgradeButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        
        internal void RefreshDisplay()
        {
            this.tf_contributionLabel.Visible = this._contribution != null;
            this.tf_contribution.Visible = this._contribution != null;
            
            if (this._portrait != null) 
            {
                ((BitmapBase)this.GetChildByName("mc_portrait")).LoadBitmap(this._portrait);
            }
            // A reward of zero or less hides both the amount and its icon, even though the Rewards
            // setter has already written the amount text.
            this.tf_reward.Visible = this._rewards > 0;
            this.mc_rewardIcon.Visible = this._rewards > 0;
        }
    }
}
