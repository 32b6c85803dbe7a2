/*
 * RewardPortrait variant sized by width and height that overrides the data refresh and the hold
 * and tap handlers. It re-declares IFastAccess, so interface calls skip RewardPortrait's tokens 0
 * to 6.
 */
namespace UserInterface.Controls.Tutorial
{
    using UserInterface.Controls.Rewards;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Aspects;

    public class TutorialRewardItem : RewardPortrait, IFastAccess
    {
        public TutorialRewardItem(float width, float height)
        {

        }

        override protected void RefreshData()
        {

        }

        override protected void TouchHoldHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        override protected void TouchTapHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }
    }
}
