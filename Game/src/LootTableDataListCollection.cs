/*
 * Generic list collection whose items must be LootTableData or derived.
 */
namespace Game
{
    public class LootTableDataListCollection<T> : GenericListCollection<T> where T : LootTableData
    {
    }
}
