/*
 * A time-limited spending event that holds one SpendingEventData. When the event starts for a
 * player, it gives the profile that data's spending currency and milestones under the event's id.
 * It also declares leaderboard update and reset steps and a resettable flag.
 */
using Ixtarex.Collections;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;

namespace Game
{
	public class TimeLimitedSpendingEvent : GameTimeLimitedEvent
	{
		/// <summary>
		/// Null until Data is set. While it is null, ApplyOnStart adds nothing, so Data has to be
		/// set before the event starts for a player.
		/// </summary>
		private PlayerProfileComponent.SpendingEventData data;

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeOldTemplate(SocialEvent osirisEvent, int priority, JObject template)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ApplyOnStart(PlayerProfileComponent profile)
		{
			// The profile keeps the event's progress: its amount of the spending currency and its milestones.
			if (data != null)
				profile.AddSpendingEventDataState(Id, data.SpendingCurrency, data.Milestones);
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
		/// Returns and stores the object as given, with no null check. A null set here makes
		/// ApplyOnStart skip the profile.
		/// </summary>
		public PlayerProfileComponent.SpendingEventData Data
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

		public bool IsLeaderboardResettable
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetNextLeaderboardUpdate(PlayerProfileComponent profile)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateLeaderboardResetIndex(PlayerProfileComponent profile)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TimeLimitedSpendingEvent()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateLeaderboardState(PlayerProfileComponent profile)
		{
		}
	}
}
