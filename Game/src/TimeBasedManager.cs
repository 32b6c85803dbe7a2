using System;
using System.Threading;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Aspects;

namespace Game
{
	/// <summary>
	/// Holds timed events and raises OnEventTriggered for each one that is due when Callback runs.
	/// Callback's object parameter matches a System.Threading.Timer callback.
	/// </summary>
	internal class TimeBasedManager : Component 
	{
		#region Event

		// Implementation of an Event to be timed
		internal class Event
		{
			// Reference to the event manager
			internal TimeBasedManager Manager { set { this.manager = value; } }

			// The event id for identification
			internal int Id { get { return this.id; } set { this.id = value; } }

			// The starting time of the event
			internal DateTime Start { set { this.start = value; } }

			/// <summary>
			/// The moment the event next fires. It is advanced by Period for recurring events.
			/// </summary>
			internal DateTime NextTrigger { get { return this.nextTrigger; } set { this.nextTrigger = value; } }

			internal bool IsRecurring { get { return this.isRecurring; } set { this.isRecurring = value; } }

			internal Nullable<DateTime> RecurringSpan { set { this.recurringSpan = value; } }

			internal Nullable<TimeSpan> Period { get { return this.period; } set { this.period = value; } }

			private TimeBasedManager manager;
			private int id;
			private DateTime start;
			private DateTime nextTrigger;
			private bool isRecurring;
			private Nullable<DateTime> recurringSpan;
			private Nullable<TimeSpan> period;
		}
		#endregion

		#region Delegates

		public delegate void EventTriggered(TimeBasedManager.Event evt, int count);

		#endregion

		#region Events

		public event EventTriggered OnEventTriggered
		{
			add
			{
				this.onEventTriggered += value;
			}

			remove
			{
				this.onEventTriggered -= value;
			}
		}

		#endregion

		#region Properties

		private List<Event> TimeEvents { set { this.timeEvents = value; } }

		#endregion

		#region Methods

		public void Callback(System.Object state)
		{
			this.CheckCallback();
		}
		#endregion

		public TimeBasedManager()
		{
		}

		private void CheckCallback()
		{
			// Iterates over a copy because non-recurring events are removed from the list during
			// the loop.
			foreach (Event timeEvent in this.timeEvents.ToArray())
			{
				if (timeEvent.NextTrigger <= World.CurrentDateTime)
				{
					// Even with no subscriber, a due event is still advanced or removed.
					// Counts the elapsed periods, including the trigger itself. With Period 10
					// s and 25 s overdue, count is 3.
					int count = timeEvent.Period.HasValue ? (int)((World.CurrentDateTime - timeEvent.NextTrigger).Ticks / timeEvent.Period.Value.Ticks) + 1 : 1;
					if (this.onEventTriggered != null)
					{
						this.onEventTriggered(timeEvent, count);
					}

					if (timeEvent.IsRecurring)
					{
						// One Period is added per elapsed period, so the next trigger lies
						// in the future after this check.
						timeEvent.NextTrigger = timeEvent.NextTrigger.AddTicks(timeEvent.Period.Value.Ticks * count);
					}
					else
					{
						// Removes every event sharing this Id, so duplicate ids are dropped
						// together.
						this.timeEvents.RemoveAll(e => e.Id == timeEvent.Id);
					}
				}
			}
		}
        #region Private

        // The callback that occur when an event has been triggered
        private EventTriggered onEventTriggered = null;

        // The list of all the events of this mananger
        private List<Event> timeEvents = new List<Event>();

        private int eventIdGenerator = 0;
        System.Threading.Timer timer = null;
        #endregion
	}
}
