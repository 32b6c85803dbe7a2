/*
 * A time-limited event holding a rotation of champions, each given by id, level and star count. It
 * also holds a flag for whether this is the default event.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;

namespace Game
{
	public class TimeLimitedMobaChampionRotationEvent : GameTimeLimitedEvent
	{
		/// <summary>
		/// One rotation entry. Each of its three private fields has a write-only property of the
		/// same name.
		/// </summary>
		public class Champion
		{
			private string championId;

			private int championLevel;

			private int championStars;

			public string ChampionId
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public int ChampionLevel
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public int ChampionStars
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Champion()
			{
			}
		}

		/// <summary>
		/// Entries in list order; null until assigned.
		/// </summary>
		public List<TimeLimitedMobaChampionRotationEvent.Champion> ChampionsInRotation;

		private bool isDefaultEvent;

		public bool IsDefaultEvent
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TimeLimitedMobaChampionRotationEvent()
		{
		}
	}
}
