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

        /// <summary>
        /// The X range of the player's zone and of the enemy's. The game's maps do not split their
        /// sides along X (a side is where its towers are nearer, NavMesh.GetMapExtentZone), so each
        /// zone spans every X.
        /// </summary>
        public const float PLAYER_ZONE_MIN_X = float.MinValue;
        public const float PLAYER_ZONE_MAX_X = float.MaxValue;
        public const float ENEMY_ZONE_MIN_X = float.MinValue;
        public const float ENEMY_ZONE_MAX_X = float.MaxValue;
    }
}
