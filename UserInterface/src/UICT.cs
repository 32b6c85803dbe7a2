namespace UserInterface
{
    /// <summary>
    /// The UI's constants, by menu.
    /// </summary>
    public static class UICT
    {
        public static class Menu
        {
            /// <summary>
            /// Library names of the common bundle's images.
            /// </summary>
            public static class CommonBundleName
            {
                public const string Asset_TabBtn_Product_ScPremium = "ui_common_tabbtn_product_scpremium";
                public const string Asset_TabBtn_Product_ScPremiumSelected = "ui_common_tabbtn_product_scpremium_selected";
            }

            public static class ProfileMenu
            {
                /// <summary>
                /// Text size of the placeholder button's label.
                /// </summary>
                public const int Label_PlaceholderBtn = 50;
            }
        }
    }
}
