/*
 * Extends the base hero data with MOBA settings: the names of an increments table and a talent
 * table, whether bots may use the hero, a minimap icon type and a maintenance flag. HeroData holds
 * one in its MOBAData property.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;

namespace Game
{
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
			get { return incrementsTable; }
			set { incrementsTable = value; }
		}

		public string TalentTable
		{
			get { return talentTable; }
			set { talentTable = value; }
		}

		public bool CanBeUsedByBots
		{
			get { return canBeUsedByBots; }
			set { canBeUsedByBots = value; }
		}

		public MinimapIconType MinimapIconType
		{
			get { return minimapIconType; }
			set { minimapIconType = value; }
		}

		public bool InMaintenance
		{
			get { return inMaintenance; }
			set { inMaintenance = value; }
		}

		/// <summary>
		/// As an explicit interface implementation, this is callable only through an IFastAccess
		/// reference, not on a MOBAHeroData variable.
		/// </summary>
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
