namespace Game
{
    /// <summary>
    /// Data of a goal achievement met by the gear equipped on a hero.
    /// </summary>
    public class EquipGearAchievement : AchievementData
    {
    }
}
