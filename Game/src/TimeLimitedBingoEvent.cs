/*
 * A time-limited bingo event that holds one BingoEventData. When the event starts for a player, it
 * passes that data to the player's profile together with the event's id and its start and end
 * dates. UpdateOnce and CleanOnFinish do no work for this event.
 */
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;

namespace Game
{
	public class TimeLimitedBingoEvent : GameTimeLimitedEvent
	{
		/// <summary>
		/// Null until Data is set. While it is null, ApplyOnStart adds nothing, so Data must be set
		/// before the event starts for a player.
		/// </summary>
		private BingoEventData data;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ApplyOnStart(PlayerProfileComponent profile)
		{
			// The profile keeps the event's grid: its tasks with their targets and rewards.
			if (data != null)
				profile.AddBingoEventDataState(Id, data, StartDate, EndDate);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void UpdateOnce(PlayerProfileComponent profile)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void CleanOnFinish(PlayerProfileComponent profile)
		{
		}

		/// <summary>
		/// Gets and sets the field as given, with no null check.
		/// </summary>
		public BingoEventData Data
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return data;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				data = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TimeLimitedBingoEvent()
		{
		}
	}
}
