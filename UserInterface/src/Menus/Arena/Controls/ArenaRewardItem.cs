/*
 * A sprite that pairs a RewardVO with an icon sprite and an amount text field. The RewardVO and
 * AmountField setters are its public inputs. RefreshDisplay is private, so only the class itself
 * can trigger it. IFastAccess is implemented explicitly with a static token map.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;

namespace UserInterface.Menus.Arena.Controls
{
    public class ArenaRewardItem : Sprite, IFastAccess
    {
        private RewardVO _rewardVO;
        private Sprite mc_icon;
        private TextBase tf_amount;

        public RewardVO RewardVO
        {
            set
            {

            }
        }

        /// <summary>
        /// Takes a TextBase from the caller, separate from the tf_amount field that the class also
        /// declares.
        /// </summary>
        public TextBase AmountField
        {
            set
            {
                
            }
        }

        public ArenaRewardItem()
        {

        }

        private void RefreshDisplay()
        {

        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
