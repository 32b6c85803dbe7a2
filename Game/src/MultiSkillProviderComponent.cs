using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Holds the skill trees a character's skills are provided from, one a provider index. The
    /// character pool swaps a provider's tree for the hero it instantiates.
    /// </summary>
    public class MultiSkillProviderComponent : Component
    {
        readonly List<HeroData> skillTrees = new List<HeroData>();

        /// <summary>
        /// The hero whose skill tree the provider at that index gives, or null when none is set.
        /// </summary>
        public HeroData GetSkillTree(int skillProvider)
        {
            return skillProvider >= 0 && skillProvider < skillTrees.Count ? skillTrees[skillProvider] : null;
        }

        /// <summary>
        /// The provider at that index gives the skill tree of <paramref name="hero"/> from now on.
        /// </summary>
        public void ChangeSkillTreeForSkillProvider(int skillProvider, HeroData hero)
        {
            while (skillTrees.Count <= skillProvider)
                skillTrees.Add(null);
            skillTrees[skillProvider] = hero;
        }
    }
}
