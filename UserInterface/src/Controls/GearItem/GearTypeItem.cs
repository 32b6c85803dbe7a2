/*
 * Button for one gear type, driven by write-only setters for the type, a new-items flag and an
 * amount, with private helpers that refresh the type data and the amount display. It derives from
 * ButtonBase rather than GearItem, so it carries no GearVO.
 */
using UserInterface.Controls.GearItem;

namespace UserInterface.Controls.GearItem
{
    using Game;
    using UserInterface.Controls.CommonMisc;
    using UserInterface.Bridges.PlayerProfile.VO;
    using UserInterface.Utilities;
    using UserInterface.Components;
    using Ixtarex.Aspects;

    public class GearTypeItem : ButtonBase, IFastAccess
    {
        public GearSetData.Type GearType
        {
            set
            {
                
            }
        }

        public bool HasNewItems
        {
            set
            {
                // indeed do nothing
            }
        }

        public int Amount
        {
            set
            {
                
            }
        }

        public GearTypeItem()
        {

        }

        private void RefreshTypeData()
        {
            
        }

        private void RefreshAmountDisplay()
        {
           
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }
    }
}
