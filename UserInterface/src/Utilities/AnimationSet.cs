namespace UserInterface.Utilities
{
    /// <summary>
    /// The labels of the movies' shared animations.
    /// </summary>
    public static class AnimationSet
    {
        /// <summary>
        /// The energy bar's, when the player lacks energy.
        /// </summary>
        public const string ENERGY_BAR = "energy_bar";
    }
}
