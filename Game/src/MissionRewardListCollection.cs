/*
 * Generic list collection whose items must be LevelRewardData or derived.
 */
namespace Game
{
    public class MissionRewardListCollection<T> : GenericListCollection<T> where T : LevelRewardData
    {
    }
}
