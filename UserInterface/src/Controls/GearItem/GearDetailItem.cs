/*
 * GearItem subclass that re-declares IFastAccess, so interface calls reach its own SetFastValue
 * rather than GearItem's token 0 and 1 setters.
 */
using Game;

namespace UserInterface.Controls.GearItem
{
    using Game;
    using Ixtarex.Aspects;
    public class GearDetailItem : GearItem, IFastAccess
    {
        public GearDetailItem()
        {
        }

        override protected void RefreshData()
        {

        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }
    }
}
