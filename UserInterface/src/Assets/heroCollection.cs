/*
 * Lists three heroCollection art paths. The class is internal, so only this assembly can read
 * them.
 */
namespace UserInterface.Assets
{
    internal class heroCollection
    {
        public static string frame01 = "heroCollection/frame01";

        public static string xpBarBackground = "heroCollection/xpBarBackground";

        public static string xpBarFill = "heroCollection/xpBarFill";
    }
}
