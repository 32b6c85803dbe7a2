/*
 * A time-limited champion event whose one field of its own is a ChampionEventEnabledData object,
 * with a write-only Data property beside it.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;

namespace Game
{
	public class TimeLimitedChampionEvent : GameTimeLimitedEvent
	{
		private ChampionEventEnabledData data;

		public ChampionEventEnabledData Data
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TimeLimitedChampionEvent()
		{
		}
	}
}
