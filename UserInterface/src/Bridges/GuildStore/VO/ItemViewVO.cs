using Game;

namespace UserInterface.Bridges.GuildStore.VO
{
    /// <summary>
    /// A guild store item as a screen shows it: what it costs.
    /// </summary>
    public class ItemViewVO
    {
        public int Amount { get; private set; }

        public ItemViewVO(CurrencyCost commodity)
        {
            Amount = commodity.Amount;
        }
    }
}
