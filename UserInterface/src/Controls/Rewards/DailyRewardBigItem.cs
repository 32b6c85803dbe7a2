/*
 * A DailyRewardItem subclass that declares only its own constructor and inherits every field and
 * setter of the item.
 */
using System.Runtime.CompilerServices;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Controls.Rewards
{
    public class DailyRewardBigItem : DailyRewardItem
    { 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DailyRewardBigItem()
        {
           
        }
    }
}
