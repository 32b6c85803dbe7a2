/*
 * Names one inventory upgrade by type and name and holds its list of upgrade rows, stored by
 * reference as set.
 */
using System.Collections.Generic;

namespace Game
{
	public class InventoryUpgrades
	{

		List<InventoryUpgradeRow> _inventoryUpgradeTable;

		public List<InventoryUpgradeRow> InventoryUpgradeTable { get => _inventoryUpgradeTable; set => _inventoryUpgradeTable = value; }

		string _type;

		public string Type { get => _type; set => _type = value; }


		string _name;

		public string Name { get => _name; set => _name = value; }
	}
}
