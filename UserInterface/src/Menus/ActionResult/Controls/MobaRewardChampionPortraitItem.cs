/*
 * Champion portrait item for reward results that registers under its own fast name and shows a
 * player name as its text.
 */
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Components;
using Game;
using Ixtarex.Aspects;

namespace UserInterface.Menus.ActionResult.Controls
{
    public class MobaRewardChampionPortraitItem : ChampionPortraitItem, IFastAccess
    {
        public string PlayerName
        {
            set
            {
                // A null name leaves the current text as it is.
                if (value != null)
                {
                    SetText(value);
                }                
            }
        }

        public MobaRewardChampionPortraitItem()
        {
            SetFastName("MobaRewardsChampionWrapper");
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }
    }
}
