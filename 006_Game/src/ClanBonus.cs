using System;
using System.Collections.Generic;

namespace Game
{
	public class ClanBonus : IStatModifier
	{
		private Dictionary<Stats.Type, StatValue> statsList = new Dictionary<Stats.Type, StatValue>();

		public event EventHandler StatModifierChanged;

		public ClanBonus()
		{
		}

		/// <summary>
		/// Write-only. It replaces the whole dictionary rather than merging into it.
		/// </summary>
		public Dictionary<Stats.Type, StatValue> StatsList
		{
			set
			{
				statsList = value;
			}
		}
	}
}
