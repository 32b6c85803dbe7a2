/*
 * Holds the settings for a champion event: its scenario, the days of the week listed as enabled, a
 * debug flag and a SEM id with its revision, all set through write-only properties.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Game
{
	public class ChampionEventEnabledData
	{
		private string scenario;

		private List<DayOfWeek> enabledDays;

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

		public List<DayOfWeek> EnabledDays
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Copies the list of days, so the caller's later changes don't affect it;
				// duplicate days are kept and null throws ArgumentNullException.
				this.enabledDays = new List<DayOfWeek>(value);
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
		public ChampionEventEnabledData()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ChampionEventEnabledData(string scenario, DayOfWeek day)
		{
		}
	}
}
