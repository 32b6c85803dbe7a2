/*
 * Subclass of GearLootTableData that adds no members but carries its own FriendlyName label.
 */
namespace Game;

[FriendlyName("Gameplay/Rolled Gear Loot Table")]
public class RolledGearLootTableData : GearLootTableData
{
	public RolledGearLootTableData()
	{
	}
}
