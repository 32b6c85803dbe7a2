using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Extensions
{
    /// <summary>
    /// Sizing helpers for display objects.
    /// </summary>
    public static class DisplayObjectExtensions
    {
        /// <summary>
        /// Gives the object that width and height.
        /// </summary>
        public static void TrySetSize(this DisplayObject displayObject, float width, float height)
        {
            displayObject.Width = width;
            displayObject.Height = height;
        }
    }
}
