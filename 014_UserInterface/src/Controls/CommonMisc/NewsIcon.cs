using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Controls.CommonMisc
{
    /// <summary>
    /// The red dot that marks something new on a button, tab or item (see IHasRedDot).
    /// </summary>
    public class NewsIcon : Sprite
    {
        public NewsIcon()
        {
        }
    }
}
