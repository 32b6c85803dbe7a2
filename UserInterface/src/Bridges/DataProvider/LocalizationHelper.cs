using UserInterface.Bridges.PlayerProfile;

namespace UserInterface.Bridges.DataProvider
{
    /// <summary>
    /// The localized assets of the UI.
    /// </summary>
    public static class LocalizationHelper
    {
        /// <summary>
        /// The localized icon of a wallet currency, as the profile bridge fetched them; throws for a
        /// currency it doesn't know.
        /// </summary>
        public static string GetCurrencyIconPath(string currency)
        {
            return CurrencyData.CurrencyLocIcons[currency];
        }
    }
}
