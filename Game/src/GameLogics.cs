using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// The skill points and level of each skill slot of a character (by its object's id), read and
    /// written by the skill manager when it applies the start-up skill-ups. SetSkillData writes for
    /// the character last read.
    /// </summary>
    public static class GameLogics
    {
        static readonly Dictionary<(int, int), (int level, int skillPoints)> skillData = new Dictionary<(int, int), (int, int)>();
        static int lastCharacterId;

        public static void GetSkillData(int characterId, int slot, out int level, out int skillPoints)
        {
            lastCharacterId = characterId;
            (int level, int skillPoints) data;
            skillData.TryGetValue((characterId, slot), out data);
            level = data.level;
            skillPoints = data.skillPoints;
        }

        public static void SetSkillData(int slot, int skillPoints, int level)
        {
            skillData[(lastCharacterId, slot)] = (level, skillPoints);
        }
    }
}
