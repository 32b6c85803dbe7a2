/*
 * Sell-slot button built from an icon path, exposing write-only icon, selection and separator
 * properties. It derives straight from ButtonBase, so it shares none of GearItem's GearVO state or
 * refresh hooks, and callers cannot read its settings back.
 */
using UserInterface.Controls.GearItem;

namespace UserInterface.Controls.GearItem
{
    using UserInterface.Bridges.PlayerProfile.VO;
    using Game;
    using UserInterface.Bridges;
    using UserInterface.Components;
    using UserInterface.Application;
    using Ixtarex.Aspects;

    public class GearSellSlotItem : ButtonBase, IFastAccess
    {
        public string IconPath
        {
            set
            {
                
               
            }
        }

        public bool IsSelected
        {
            set
            {
               
               
            }
        }

        public bool ShowSeparator
        {
            set
            {
               
               
            }
        }

        public GearSellSlotItem(string iconPath)
        {
            
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }
    }
}
