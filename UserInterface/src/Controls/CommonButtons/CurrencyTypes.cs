namespace UserInterface.Controls.CommonButtons
{
    /// <summary>
    /// The currency names a freemium bar counter is set to.
    /// </summary>
    public static class CurrencyTypes
    {
        public const string BANK_CHAMPION_CREDITS = "BankChampionCredits";
    }
}
