using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class StringTable
	{
		private string tableId;
		public string TableId {
			get { return tableId; }
			set {
				tableId = value;
			}
		}
		/// <summary>
		/// Lookups use whatever comparer the assigned dictionary was built with.
		/// </summary>
		private Dictionary<string, string> stringMap;
		public Dictionary<string, string> StringMap {
			get { return stringMap; }
			set {
				stringMap = value;
			}
		}
	}

	/// <summary>
	/// Represents a duration as X numbers of a certain locId. Example: 1 week
	/// </summary>
	public class UnitDuration
	{
		/// <summary>
		/// The count of units, such as 1 in "1 week".
		/// </summary>
		private int amount;
		/// <summary>
		/// The number of units this duration represents
		/// </summary>
		public int Amount {
			set {
			}
		}
		private LocId locId;
		/// <summary>
		/// The name of the unit.
		/// </summary>
		public LocId LocId {
			set {
			}
		}
	}

}
