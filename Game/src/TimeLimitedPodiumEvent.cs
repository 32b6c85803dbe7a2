/*
 * A time-limited event that maps string keys to podiums. Each podium names an object to spawn,
 * whether that object is a hero, and a menu id.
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
	public class TimeLimitedPodiumEvent : GameTimeLimitedEvent
	{
		/// <summary>
		/// Null until assigned, because the constructor creates no dictionary.
		/// </summary>
		public Dictionary<string, TimeLimitedPodiumEvent.Podium> Podiums;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TimeLimitedPodiumEvent()
		{
		}

		public class Podium
		{
			public string ObjectToSpawn;

			public bool IsHero;

			public string MenuID;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Podium()
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Podium(string objectToSpawn, bool isHero, string menuID)
			{
			}
		}
	}
}
