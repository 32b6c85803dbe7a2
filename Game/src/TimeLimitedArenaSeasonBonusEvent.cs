/*
 * Reads arena bonus stat tables from JSON, and reacts to the base events component's time-limited
 * event notifications. When events start, any earlier processing run is cancelled and a new
 * non-concurrent task is created. That task awaits each new event's start handling in turn and
 * then raises OnEventsProcessed. When events are received, IsProcessingEvents is raised until that
 * task is done. When events finish, ids of started, force-expired events are pruned from the
 * player profile's stored list.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Templates;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class TimeLimitedArenaSeasonBonusEvent : GameTimeLimitedEvent
    {
        /// <summary>
        /// Each JSON property becomes one key whose value is read as an array of objects with
        /// "stat" and "value". For example, {"A":[{"stat":"S","value":5}]} yields key "A" with one
        /// StatValue("S", 5).
        /// </summary>
        private void ParseBonus(JObject bonus, Dictionary<string, List<StatValue>> bonuses)
        {
            // Clearing first makes a repeat parse replace the old contents, so Add never meets a
            // key left from an earlier call.
            bonuses.Clear();
            foreach (var kv in bonus)
            {
                var statValueArray = kv.Value as JArray;
                var statValues = new List<StatValue>();
                for (int i = 0; i < statValueArray.Count; ++i)
                {
                    var statValue = statValueArray[i] as JObject;
                    statValues.Add(new StatValue((string)statValue["stat"], (float)statValue["value"]));
                }
                bonuses.Add(kv.Key, statValues);
            }
        }

        public Dictionary<string, List<StatValue>> Attack { get; private set; }

        public Dictionary<string, List<StatValue>> Defense { get; private set; }
    }

    [Component("Game Specific/Meta/Time Limited Events")]
    public class GameTimeLimitedEventsComponent : TimeLimitedEventsComponent
    {
        public event System.EventHandler OnEventsProcessed;

        /// <summary>
        /// Only a setter is exposed; the value is synced reliably and excluded from templates.
        /// </summary>
        [SyncReliable]
        [TemplateIgnore(true)]
        public bool IsProcessingEvents
        {
            set
            {
                isProcessingEvents = value;
            }
        }

        private bool isProcessingEvents;

        /// <summary>
        /// The events of that kind, in the component's order.
        /// </summary>
        public List<T> GetEvents<T>() where T : TimeLimitedEvent
        {
            List<T> list = new List<T>();
            GetEventsTo(ref list);
            return list;
        }

        /// <summary>
        /// Whether the event of that id is running now.
        /// </summary>
        public bool IsActiveEvent(string id)
        {
            DateTime now = DateTime.UtcNow;
            // A single UTC snapshot is used, so every event is judged against the same moment.
            return Events.Any(e => e.Id == id && e.IsRunning(now));
        }

        /// <summary>
        /// The event of that id as T, null when there is none of that kind.
        /// </summary>
        public Task<T> DoGetEvent<T>(string id) where T : TimeLimitedEvent
        {
            return Task.FromResult(Events.OfType<T>().FirstOrDefault(e => e.Id == id));
        }

        public override void OnStart()
        {
            // Removing before adding keeps exactly one subscription per handler even if OnStart
            // runs more than once.
            base.OnEventsReceived -= TimeLimitedEventsComponent_OnEventsReceived;
            base.OnEventsReceived += TimeLimitedEventsComponent_OnEventsReceived;

            base.OnEventsStarted -= TimeLimitedEventsComponent_OnEventsStarted;
            base.OnEventsStarted += TimeLimitedEventsComponent_OnEventsStarted;

            base.OnEventsFinished -= TimeLimitedEventsComponent_OnEventsFinished;
            base.OnEventsFinished += TimeLimitedEventsComponent_OnEventsFinished;
        }

        public override void OnStop()
        {
            base.OnEventsReceived -= TimeLimitedEventsComponent_OnEventsReceived;
            base.OnEventsStarted -= TimeLimitedEventsComponent_OnEventsStarted;
            base.OnEventsFinished -= TimeLimitedEventsComponent_OnEventsFinished;
        }

        private void TimeLimitedEventsComponent_OnEventsReceived(object sender, System.EventArgs e)
        {
            // Cancels the current processing run, then waits for the processing task to settle
            // before clearing the flag.
            processEventsAsync?.Cancel();
            WaitAndHandleFinishedAndStartedEvents();
        }

        private void TimeLimitedEventsComponent_OnEventsFinished(object sender, System.Collections.Generic.IEnumerable<TimeLimitedEvent> events)
        {
            ProcessFinishedEvents(PlayerProfileComponent.Instance);
        }

        Ixtarex.Util.NonConcurrentTask<bool> processEventsAsync;

        /// <summary>
        /// Sets the flag, yields until the current processing task is done, then clears it. If no
        /// task exists, the flag drops straight back to false.
        /// </summary>
        private async void WaitAndHandleFinishedAndStartedEvents()
        {
            IsProcessingEvents = true;

            // The field is re-read on each pass, so a task that replaces it meanwhile is waited on
            // too.
            while (processEventsAsync != null && !processEventsAsync.IsDone)
                await Task.Yield();

            IsProcessingEvents = false;
        }

        private async Task<bool> processEventsAsynchronously(System.Threading.CancellationToken ct, System.Collections.Generic.IEnumerable<GameTimeLimitedEvent> newEvents)
        {
            // Handle new started events
            if (newEvents != null)
            {
                foreach (var _event in newEvents)
                {
                    // Check if there is a new event that starts that needs to handle the event
                    await _event.HandleEventStart(PlayerProfileComponent.Instance);

                    // Cancellation is checked only between events. A cancelled run finishes the
                    // current HandleEventStart and returns without sending the processed
                    // notification.
                    if (ct.IsCancellationRequested)
                        return true;
                }
            }

            SendEventsProcessedNotification();

            return true;
        }

        private void TimeLimitedEventsComponent_OnEventsStarted(object sender, System.Collections.Generic.IEnumerable<TimeLimitedEvent> newEvents)
        {
            processEventsAsync?.Cancel();
            // Each start notification replaces the previous task, whose run is cancelled first.
            // The new task captures this batch of events.
            processEventsAsync = new Ixtarex.Util.NonConcurrentTask<bool>(ct => processEventsAsynchronously(ct, newEvents.Cast<GameTimeLimitedEvent>()));
        }

        protected void ProcessFinishedEvents(PlayerProfileComponent profile)
        {
            // The profile's "TimeLimitedEvents" object keeps event ids in its "_" array.
            var profileEvents = profile.Get<JObject>("TimeLimitedEvents");
            // Prepare to remove the events that are done
            var toRemove = new List<JToken>();
            // Check which ones are actually done
            foreach (var eventId in profileEvents["_"] as JArray)
            {
                // Look for the event in the list
                var _event = Events.FirstOrDefault(e => e.Id == (string)eventId);
                // Check if the event expired
                if (_event != null && _event.Started && _event.result.ForceExpire)
                    toRemove.Add(eventId);
            }
            // Removals are gathered first and applied afterwards, because changing the JArray
            // while enumerating it would break the loop.
            foreach (var eventId in toRemove)
            {
                (profileEvents["_"] as JArray).Remove(eventId);
            }
            // Writes the pruned object back so the profile keeps the shortened list.
            profile.Set("TimeLimitedEvents", profileEvents);
        }

        [Remote(RemoteAttribute.Permission.Local, RemoteAttribute.Permission.Local, true, false)]
        private void SendEventsProcessedNotification()
        {
            // Raised with null event args.
            OnEventsProcessed?.Invoke(this, null);
        }
    }
}
