namespace Game
{
    /// <summary>
    /// Marks of the world's extent.
    /// </summary>
    public static class WorldExtent
    {
        /// <summary>
        /// A coordinate that no point of the world has: a query that finds no point returns it.
        /// </summary>
        public const float InvalidValue = float.MaxValue;
    }
}
