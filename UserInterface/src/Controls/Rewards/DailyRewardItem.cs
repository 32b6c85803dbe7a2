/*
 * A sprite for one reward cell. Callers feed it a RewardVO, a day number and a claimed flag
 * through write-only setters. It also offers a public Claim method and keeps a ClaimText child in
 * mc_claim.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.PlayerProfile;
using System.Runtime.CompilerServices;

namespace UserInterface.Controls.Rewards
{
    public class DailyRewardItem : Sprite
    {
        /// <summary>
        /// These fields are protected so that DailyRewardBigItem and any other subclass reach the
        /// same children. _day backs the Day setter.
        /// </summary>
        protected int _day;
        protected Sprite mc_content;
        protected ClaimText mc_claim;
        protected Sprite mc_overlay;
        protected TextBase tf_amount;
        protected TextBase tf_day;
        protected BitmapBase mc_background;

        public RewardVO RewardVO
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public int Day
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public bool IsClaimed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
               
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DailyRewardItem()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Claim()
        {
       
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshDisplay()
        {
  
        }
    }
}
