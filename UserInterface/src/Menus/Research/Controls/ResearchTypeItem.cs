using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.Research.Controls
{
    /// <summary>
    /// One building type's tab in the research screen's type list (its data: that type's buildings).
    /// </summary>
    public class ResearchTypeItem : Sprite
    {
    }
}
