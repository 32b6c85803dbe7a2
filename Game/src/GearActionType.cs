namespace Game
{
    /// <summary>
    /// The gear action a gear achievement counts (MasterGearAchievement.ActionType).
    /// </summary>
    public enum GearActionType
    {
        powerup,
        equip,
        own
    }
}
