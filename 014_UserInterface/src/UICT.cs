namespace UserInterface
{
    /// <summary>
    /// The UI's constants, by menu.
    /// </summary>
    public static class UICT
    {
        public static class Menu
        {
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
