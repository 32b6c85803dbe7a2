using UserInterface.Managers;

namespace UserInterface.Menus.SOLO.Controls
{
    /// <summary>
    /// The game's currencies a currency drop looks its own up in, by the currency's id.
    /// </summary>
    public static class GetDropInfoCurrencyBridgeById
    {
        /// <summary>
        /// Whether the currencies can be looked up: the root's player profile is there.
        /// </summary>
        public static bool Exists
        {
            get { return RootManager.Instance?.Profile != null; }
        }
    }
}
