namespace UserInterface.Bridges.LiveOps
{
    /// <summary>
    /// The places of the game a bait ad is asked for (its pointcut).
    /// </summary>
    public static class BaitAdsLocations
    {
        /// <summary>
        /// The champions' info pop-up of the store, offering the 7-day champion.
        /// </summary>
        public const string StoreChampionsInfoPopup_7Days1Min = "StoreChampionsInfoPopup_7Days1Min";
    }
}
