/*
 * One key and integer limit row; an unset row defaults to the BagBase key and 0.
 */
using Game.Util;

namespace Game
{
	class InventoryLimit
	{

		string _key = ConfigurationConstants.InventoryLimit.Key.BagBase;

		public string Key { get => _key; set => _key = value; }


		int _value = 0;

		public int Value { get => _value; set => _value = value; }

	}
}
