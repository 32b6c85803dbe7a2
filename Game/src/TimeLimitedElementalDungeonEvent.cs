/*
 * A time-limited elemental dungeon event whose one field of its own is a DungeonEnabledData
 * object, with a write-only Data property beside it.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;

namespace Game
{
	public class TimeLimitedElementalDungeonEvent : GameTimeLimitedEvent
	{
		private DungeonEnabledData data;

		public DungeonEnabledData Data
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TimeLimitedElementalDungeonEvent()
		{
		}
	}
}
