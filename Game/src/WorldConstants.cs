namespace Game
{
    /// <summary>
    /// Sizes of the game's multiplayer rooms.
    /// </summary>
    public static class WorldConstants
    {
        /// <summary>
        /// The most players a coop party room holds: a group play team room is entered only at a
        /// capacity of 2 or less (GameClientComponent.GroupPlayTeamRoomCapacity).
        /// </summary>
        public const int COOP_MAX_ROOM_CAPACITY = 2;
    }
}
