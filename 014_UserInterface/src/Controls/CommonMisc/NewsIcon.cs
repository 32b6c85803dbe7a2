using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Controls.CommonMisc
{
    /// <summary>
    /// The red dot that marks something new (a symbol of the movies).
    /// </summary>
    public class NewsIcon : MovieClip
    {
    }
}
