using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// A level's builder: the component that placed the level's spawners. Each spawner, by its
    /// number, has its spot on the characters' blackboards (CC_Spot_n in the player's zone, CC_SpotE_n
    /// in the enemy's), which the AI keeps its characters off.
    /// </summary>
    public interface ILevelBuilder
    {
        IEnumerable<int> GetSpawners();
    }

    /// <summary>
    /// Finds the running level's builder.
    /// </summary>
    public static class LevelBuilderManager
    {
        /// <summary>
        /// The first level builder among the components of the running worlds; null when no level
        /// has one.
        /// </summary>
        public static ILevelBuilder GetLevelBuilderComponentForRuntime()
        {
            if (GameApplication.Instance == null)
                return null;
            foreach (World world in GameApplication.Instance.Worlds)
            {
                ILevelBuilder builder = world.Root.GetComponentInChildren<ILevelBuilder>(false);
                if (builder != null)
                    return builder;
            }
            return null;
        }
    }
}
