using Game;
using UserInterface.Managers;

namespace UserInterface.Menus.SOLO.Controls
{
    /// <summary>
    /// What an essence drop shows of its currency, looked up by the currency's id.
    /// </summary>
    public class DropInfoEssenceItemBridgeById
    {
        /// <summary>
        /// The currency's small icon, as the game definition names it (null for a currency it
        /// doesn't know).
        /// </summary>
        public string CurrencySmallIcon { get; private set; }

        public static DropInfoEssenceItemBridgeById Call(string currencyId)
        {
            PlayerProfileComponent profile = RootManager.Instance.Profile;
            Currency currency = profile?.GameObject.GetComponent<MetaComponent>()?.GetCurrency(currencyId);
            return new DropInfoEssenceItemBridgeById { CurrencySmallIcon = currency?.Icon };
        }
    }
}
