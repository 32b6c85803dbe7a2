using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// A bait ad's redirection: its button, and the index of the ad the button asks for.
    /// </summary>
    public class RedirectionButtons : Sprite
    {
        private SimpleButton btn_redirection;

        public SimpleButton Button
        {
            get { return btn_redirection; }
        }

        public int buttonIndex { get; set; }

        public RedirectionButtons()
        {
            InitSymbols();
        }
    }
}
