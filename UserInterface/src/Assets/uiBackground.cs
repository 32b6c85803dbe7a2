/*
 * Four string fields, each set to "uiBackground." plus its own name and listed alphabetically,
 * which is why the two stripe entries sit apart.
 */
namespace UserInterface.Assets
{
    public class uiBackground
    {

        public static string background_bottomStripe = "uiBackground.background_bottomStripe";
        public static string background_default = "uiBackground.background_default";
        public static string background_loadingHint = "uiBackground.background_loadingHint";
        public static string background_topStripe = "uiBackground.background_topStripe";
    }
}
