namespace Ixtarex.Engine.UI.Controls.List
{
    /// <summary>
    /// Helpers of the list strategies.
    /// </summary>
    public static class ListUtils
    {
        /// <summary>
        /// The step of one item in the direction of an increment: 1 on, -1 back (0 stays 0).
        /// </summary>
        public static int ComposeSign(int increment)
        {
            return System.Math.Sign(increment);
        }
    }
}
