/*
 * Holds the settings for a dungeon: a scenario, the days of the week listed as enabled, a debug
 * flag and a SEM id with its revision, each set through a write-only property.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Game
{
	public class DungeonEnabledData
	{
		private string scenario;

		private List<System.DayOfWeek> enabledDays;

		private bool isDebug;

		private string semId;

		private int semRevision;

		public string Scenario
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.scenario = value;
			}
		}

		public List<System.DayOfWeek> EnabledDays
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Copies the days list, so the caller's later edits don't reach it; duplicate days
				// are kept and null throws ArgumentNullException.
				this.enabledDays = new List<System.DayOfWeek>(value);
			}
		}

		public bool IsDebug
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.isDebug = value;
			}
		}

		public string SEMId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.semId = value;
			}
		}

		public int SEMRevision
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.semRevision = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DungeonEnabledData()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DungeonEnabledData(string scenario)
		{
		}
	}
}
