/*
 * A sprite that pairs a holder sprite with a claimed text field, exposing a write-only Claim flag
 * and a public Animate method. DailyRewardItem keeps one of these as its mc_claim child.
 */
using Ixtarex.Engine.UI.Flash.Display;
using System.Runtime.CompilerServices;
using UserInterface.Components;

namespace UserInterface.Controls.Rewards
{
    public class ClaimText : Sprite
    {
        private Sprite mc_holder;
        private TextBase tf_claimed;

        public bool Claim
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
      
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ClaimText()
        {
          
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Animate()
        {
            
        }
    }
}
