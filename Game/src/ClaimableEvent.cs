using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// A spending event the player is shown and claims the milestone rewards of: its state on the
	/// profile and its running event.
	/// </summary>
	public class ClaimableEvent
	{
		/// <summary>
		/// How much of the event the player has been shown: the count of milestones shown. Set to
		/// true, every milestone is shown (the event is shown for the last time).
		/// </summary>
		public struct DisplayedMilestones
		{
			public int Count;
			internal bool All;

			public static implicit operator DisplayedMilestones(bool all)
			{
				return new DisplayedMilestones { All = all };
			}
		}

		private readonly PlayerProfileComponent.SpendingEventDataState state;
		private readonly GameTimeLimitedEvent running;

		public ClaimableEvent(PlayerProfileComponent.SpendingEventDataState state, GameTimeLimitedEvent running)
		{
			this.state = state;
			this.running = running;
		}

		public string Id => state.Id;
		public DateTime StartTime => running.StartDate;
		public DateTime EndTime => running.EndDate;

		/// <summary>
		/// The event's milestones, each giving its rewards.
		/// </summary>
		public List<PlayerProfileComponent.SpendingEventDataState.Milestone> Rewards => state.Milestones;

		public DisplayedMilestones Displayed
		{
			get { return new DisplayedMilestones { Count = state.DisplayedCount }; }
			set
			{
				if (value.All)
					state.SetDisplayed();
			}
		}

		/// <summary>
		/// A recurring event shows its next milestone.
		/// </summary>
		public void MarkDisplayedForNextInterval()
		{
			state.MarkDisplayedForNextInterval();
		}
	}
}
