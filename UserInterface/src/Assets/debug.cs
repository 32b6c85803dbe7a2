/*
 * Holds one resource path under debugTools, kept apart from the common UI assets.
 */
namespace UserInterface.Assets
{
    public class debug
    {
        public static string iphoneXloss = "debugTools/iphoneXloss";
    }
}
