using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Components
{
    /// <summary>
    /// Frees a child slot for a new display object: the old one leaves its parent and the
    /// reference is cleared.
    /// </summary>
    public static class SafePlace
    {
        public static void Get<T>(ref T displayObject) where T : DisplayObject
        {
            if (displayObject != null && displayObject.Parent != null)
                displayObject.Parent.RemoveChild(displayObject);
            displayObject = null;
        }
    }
}
