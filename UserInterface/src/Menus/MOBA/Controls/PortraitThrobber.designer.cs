using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.MOBA.Controls
{
    public partial class PortraitThrobber
    {
        /// <summary>
        /// Forgets the children and the drawing a former build left.
        /// </summary>
        private void Clear()
        {
            RemoveAllChildren();
            Graphics.Clear();
        }

        /// <summary>
        /// One dot of the throbber, as the timeline's dot symbol.
        /// </summary>
        private Sprite createDot()
        {
            return new Sprite("mc_dot");
        }
    }
}
