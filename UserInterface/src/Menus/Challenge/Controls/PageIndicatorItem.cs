using Ixtarex.Engine.UI.Controls.List;

namespace UserInterface.Menus.Challenge.Controls
{
    /// <summary>
    /// One dot of the chapter page indicator; active marks the current page.
    /// </summary>
    public class PageIndicatorItem : FdkItemRenderer
    {
        public bool IsActive { get; set; }
    }
}
