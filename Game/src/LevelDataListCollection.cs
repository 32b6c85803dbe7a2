/*
 * Generic list collection whose items must be LevelData or derived.
 */
namespace Game
{
    public class LevelDataListCollection<T> : GenericListCollection<T> where T : LevelData
    {
    }
}
