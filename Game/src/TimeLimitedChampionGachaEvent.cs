/*
 * A TimeLimitedGachaEvent for champions that adds no members, so its behaviour is all inherited.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;

namespace Game
{
	public class TimeLimitedChampionGachaEvent : TimeLimitedGachaEvent
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TimeLimitedChampionGachaEvent()
		{
		}
	}
}
