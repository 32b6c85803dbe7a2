/*
 * Shows the icon for a game element as a bitmap whose image path is built from the element's name.
 * Setting Element, or passing one to the constructor, rebuilds the path at once.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using Ixtarex.Aspects;

namespace UserInterface.Controls.CommonMisc
{
    public class ElementIcon : Sprite
    {
        public Game.Element Element
        {
            set 
            {
                _element = value;
                RefreshDisplay();
            }
        }

        Game.Element _element;
        BitmapBase mc_icon;

        public ElementIcon()
            : base()
        {
            mc_icon = new BitmapBase();
            AddChild(mc_icon);
        }
        public ElementIcon(Game.Element element)
            : this()
        {
            Element = element;
        }

        void RefreshDisplay()
        {
            // The enum value's ToString name sits between the fixed prefix and the _L suffix.
            mc_icon.Img = "UserInterface/Common/cmn_icon_element/cmn_icon_element_" + _element.ToString() + "_L";
        }
    }
}
