/*
 * Inventory-trigger enum for tracking with no members; its values are integers.
 */
namespace Game.Tracking
{
	public enum InventoryTrigger
	{
	}
}
