/*
 * Generic list collection whose items must be DifficultyData or derived.
 */
namespace Game
{
    public class DifficultyDataListCollection<T> : GenericListCollection<T> where T : DifficultyData
    {
    }
}
