using System.Collections.Generic;
using Ixtarex.Aspects;

namespace Game
{
	/// <summary>
	/// Shares BaseHeroData with HeroData but keeps its own static fast-access map, separate from
	/// HeroData's.
	/// </summary>
	public class MOBAHeroData : BaseHeroData, IFastAccess
	{
		private string incrementsTable;

		private string talentTable;

		private bool canBeUsedByBots;

		private MinimapIconType minimapIconType;

		private bool inMaintenance;

		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		public string IncrementsTable
		{
			set { }
		}

		public string TalentTable
		{
			set { }
		}

		public bool CanBeUsedByBots
		{
			set { }
		}

		public MinimapIconType MinimapIconType
		{
			set { }
		}

		public bool InMaintenance
		{
			set { }
		}

		/// <summary>
		/// Explicit implementation, callable only through an IFastAccess reference.
		/// </summary>
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
