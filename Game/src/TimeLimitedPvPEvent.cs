/*
 * A time-limited PvP event whose one field of its own is a PvPData object, with a write-only Data
 * property beside it.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;

namespace Game
{
	public class TimeLimitedPvPEvent : GameTimeLimitedEvent
	{
		private PvPData data;

		public PvPData Data
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TimeLimitedPvPEvent()
		{
		}
	}
}
