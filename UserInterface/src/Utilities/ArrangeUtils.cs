using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Utils
{
    /// <summary>
    /// Layout helpers of display lists.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Lays the container's children one under the other, in their order, from the first one's place.
        /// </summary>
        public static void ArrangeChildrenVertically(DisplayObjectContainer container)
        {
            for (int i = 1; i < container.NumChildren; i++)
            {
                DisplayObject previous = container.GetChildAt(i - 1);
                container.GetChildAt(i).Y = previous.Y + previous.Height;
            }
        }
    }
}
