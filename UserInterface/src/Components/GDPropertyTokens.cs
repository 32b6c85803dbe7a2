namespace UserInterface.Components
{
    /// <summary>
    /// Fast-access tokens of code-built controls' properties, in the order of the properties.
    /// </summary>
    public static class GDPropertyTokens
    {
        public const int ACTION_BUTTON_COOLDOWN = 0;
        public const int ACTION_BUTTON_COST = 1;
        public const int ACTION_BUTTON_ICONPATH = 2;
        public const int ACTION_BUTTON_CURRENCY_ICON_ASSET = 3;
    }
}
