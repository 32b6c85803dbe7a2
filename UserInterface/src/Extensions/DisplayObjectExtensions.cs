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

        /// <summary>
        /// Centres each text child of the container on the container's own x origin.
        /// </summary>
        public static void CenterSelfTextsLocalX(this DisplayObjectContainer container)
        {
            for (int i = 0; i < container.NumChildren; i++)
            {
                if (container.GetChildAt(i) is Ixtarex.Engine.UI.Flash.Text.Textfield text)
                {
                    text.X = -text.Width / 2f;
                }
            }
        }
    }
}
