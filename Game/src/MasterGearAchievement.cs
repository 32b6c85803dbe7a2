namespace Game
{
    /// <summary>
    /// Data of a gear achievement: the gear action it counts and the filters on the gear (0, empty or None: any).
    /// </summary>
    public class MasterGearAchievement : AchievementData
    {
        public string GearClass { get; set; }

        public int GearEquipMinCount { get; set; }

        public int GearTargetLevel { get; set; }

        public GearSetData.Type GearCompleteSet { get; set; }

        public int GearStarMin { get; set; }

        public string GearHeroId { get; set; }

        public Stats.Type? StatType { get; set; }

        public float StatValueRequired { get; set; }

        public GearActionType ActionType { get; set; }
    }
}
