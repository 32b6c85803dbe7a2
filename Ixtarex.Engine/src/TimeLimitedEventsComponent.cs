/*
 * Keeps the list of time limited events that a player's node knows, loads it from the CRM and the
 * social service, and reports when events start and finish. OnConstantUpdate does the first load
 * once the node is connected. It reads the event ids the CRM assigns to this component's template,
 * fetches the matching technical events and pushes them to the server's copy of the node through
 * C2S_ForwardSocialEventToNode and AddEvent. Later CRM data changes reload the list through
 * LoadEventsAsync. Once S2C_OrderEvents has marked the component ordered, UpdateEventsStatus
 * reschedules itself at the next start or end time. The generation counter tags those scheduled
 * callbacks, and eventsList_access is the lock used around the list's copies and changes.
 */
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Logs;
using static Ixtarex.OnlinePlatform.StandardCrm;
using static Ixtarex.OnlinePlatform.SocialEvent;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
    [Component("Online Platform/Time Limited Events", false)]
    [KeepInHeadlessMode(true)]
    public partial class TimeLimitedEventsComponent : CrmBaseComponent, IFastAccess
    {
        /// <summary>
        /// Lock object for eventsList. Events returns a copy made under it, so callers enumerate
        /// without holding the lock.
        /// </summary>
        object eventsList_access = new object();
        /// <summary>
        /// Null until OnConstantUpdate starts the first load. That null check is what makes the
        /// first load run only once, and CRM_OnCRMDataSet waits on it before reloading.
        /// </summary>
        List<TimeLimitedEvent> eventsList;

		public bool ForceEventOrdering
		{
			get { return forceEventOrdering; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { forceEventOrdering = value; }
		}

        /// <summary>
        /// AddEvent and NetworkComponents refer to this property by the name "EventsList", so the
        /// sync depends on that name.
        /// </summary>
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.StreamCompare)]
        protected List<TimeLimitedEvent> EventsList
        {
			get { return eventsList; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { eventsList = value; }
        }

        /// <summary>
        /// These hold the next moment a not-yet-started event opens and the next moment a started
        /// event ends. RefreshNextEventTimers sets DateTime.MaxValue when there is none, and
        /// UpdateEventsStatus waits for the earlier of the two.
        /// </summary>
        DateTime nextStartingEventTime;
        DateTime nextEndingEventTime;

        /// <summary>
        /// Set by S2C_OrderEvents. Until then, UpdateEventsStatus disposes its callback and
        /// schedules nothing.
        /// </summary>
        bool CalledOrder = false;
        public bool isLoadingEvents = false;

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.NotifySet)]
        [TemplateIgnore(true)]
        public bool IsLoadingEvents
        {
			get { return isLoadingEvents; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { isLoadingEvents = value; OnPropertyChanged("IsLoadingEvents"); }
        }

		public event EventHandler OnEventsReceived;
		public event EventHandler<System.Collections.Generic.IEnumerable<TimeLimitedEvent>> OnEventsStarted;
		public event EventHandler<System.Collections.Generic.IEnumerable<TimeLimitedEvent>> OnEventsFinished;

        /// <summary>
        /// Copied onto each event at creation. OnConstantUpdate sets it from the CRM template
        /// data's version.
        /// </summary>
        int templateVersion;
        bool forceEventOrdering;
		public int TemplateVersion
		{
			get { return templateVersion; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { templateVersion = value; }
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            // Tears down the MethodArguments pool and unsubscribes from the CRM, so its data
            // events no longer reach this component.
            ObjectPool<MethodArguments>.Destroy();
            var crm = CRMComponent.Instance;
            if (crm != null)
                crm.CrmDataSet -= CRM_OnCRMDataSet;
            base.OnDestroy();
        }

        /// <summary>
        /// Listens to the CRM: once the events are loaded (OnConstantUpdate), those it names are
        /// loaded again each time its data is set.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            var crm = CRMComponent.Instance;
            if (crm == null)
                return;
            crm.CrmDataSet += CRM_OnCRMDataSet;
        }

        /// <summary>
        /// The events known (those the CRM names), in their order.
        /// </summary>
        public IEnumerable<TimeLimitedEvent> Events
        {
            get
            {
                // Returns an empty list when nothing has been loaded yet. Otherwise it returns a
                // copy, so later loads or removals don't change what a caller is enumerating.
                lock (eventsList_access)
                    return eventsList == null ? new List<TimeLimitedEvent>() : eventsList.ToList();
            }
        }

        /// <summary>
        /// The events whose time window holds the present.
        /// </summary>
        public IEnumerable<TimeLimitedEvent> RunningEvents
        {
            // Each event is checked against UtcNow as the filter reaches it. ToList fixes the
            // result, so it is not re-evaluated when enumerated later.
            get { return Events.Where(e => e.IsRunning(DateTime.UtcNow)).ToList(); }
        }

        /// <summary>
        /// Ids of the events UpdateEventsStatus has started and not yet finished. It is keyed by
        /// Id, so two events sharing an id count as one.
        /// </summary>
        System.Collections.Generic.HashSet<string> startedEvents = new System.Collections.Generic.HashSet<string>();

        /// <summary>
        /// Reads the events the CRM names (participation and advertisement) from the social
        /// service; those the player takes part in can be participated.
        /// </summary>
        public async Task LoadEventsAsync(TimeLimitedEventsInfo info, CancellationToken ct = default(CancellationToken))
        {
            // Participation ids come first, then advertisement ids, with duplicates dropped. For
            // example, participation [a, b] and advertisement [b, c] give [a, b, c], and only a
            // and b can participate. A null info yields no ids.
            var participation = info?.Participation ?? new List<string>();
            var ids = participation.Concat(info?.Advertisement ?? new List<string>()).Distinct().ToList();
            // Without a session, nothing is loaded and IsLoadingEvents is not touched, so
            // OnEventsReceived is not raised.
            if (Session == null)
                return;
            // Set to true here and back to false in finally. Setting it back to false raises
            // OnEventsReceived even when the load failed.
            IsLoadingEvents = true;
            try
            {
                // With no ids there is no service call, and the list is replaced by an empty one.
                var events = ids.Count == 0 ? new List<Ixtarex.OnlinePlatform.SocialEvent>() : await Session.GetService<Ixtarex.OnlinePlatform.SocialService>().GetEvents(ids, ct);
                var list = new List<TimeLimitedEvent>();
                foreach (var socialEvent in events)
                {
                    var created = CreateEvent(socialEvent);
                    if (created == null)
                        continue;
                    created.CanParticipate = participation.Contains(created.Id);
                    created.TemplateVersion = templateVersion;
                    list.Add(created);
                }
                // Sorts by priority descending, then by earlier start. Priorities 5 (Tuesday), 5
                // (Monday) and 1 end up as 5 Monday, 5 Tuesday, 1.
                if (forceEventOrdering)
                    list = list.OrderByDescending(e => e.Priority).ThenBy(e => e.StartDate).ToList();
                // The list is swapped whole under the lock, so readers see either the old list or
                // the new one.
                lock (eventsList_access)
                    EventsList = list;
                // The calls kept for the list before are dropped; its status is updated now.
                var callback = new MethodArguments(this, "TimeLimitedEventsComponent.UpdateEventsStatus_disposer", null);
                // The incremented value is the one that later callbacks from
                // UpdateEventsStatus_disposer and OnConstantUpdate copy, since they read
                // generation as it stands.
                callback.generation = ++generation;
                UpdateEventsStatus(callback);
            }
            catch (Exception e)
            {
                // A failure before the swap leaves the previous list in place. The error is
                // logged, not rethrown.
                Ixtarex.Log.Error("The time limited events could not be loaded: " + e.Message);
            }
            finally
            {
                IsLoadingEvents = false;
            }
        }

        /// <summary>
        /// The event a social event describes: of the type its "type" field names (a
        /// TimeLimitedEvent type of the engine or the game), filled from its fields; a plain one
        /// otherwise.
        /// </summary>
        protected virtual TimeLimitedEvent CreateEvent(Ixtarex.OnlinePlatform.SocialEvent socialEvent)
        {
            // Missing fields count as empty, so such an event becomes a PlainEvent carrying only
            // the social event's own data.
            var fields = socialEvent.Fields ?? new Dictionary<string, JToken>();
            TimeLimitedEvent created = null;
            JToken typeName;
            if (fields.TryGetValue("type", out typeName))
            {
                // An unknown or empty type name falls through to PlainEvent.
                var type = FindEventType((string)typeName);
                if (type != null)
                    created = (TimeLimitedEvent)new JObject(fields.Select(f => new JProperty(f.Key, f.Value))).ToObject(type);
            }
            created = created ?? new PlainEvent();
            created.Id = socialEvent.Id;
            created.SemName = socialEvent.Name;
            created.Revision = socialEvent.Revision;
            created.StartDate = socialEvent.StartDate;
            created.EndDate = socialEvent.EndDate;
            created.LeaderboardId = socialEvent.LeaderboardId;
            created.LeaderboardType = socialEvent.TournamentType;
            created.LeaderboardRewards = socialEvent.LeaderboardRewards;
            JToken value;
            if (fields.TryGetValue("title", out value))
                created.Title = (string)value;
            if (fields.TryGetValue("description", out value))
                created.Description = (string)value;
            // The cast throws when the field cannot convert to int. In LoadEventsAsync, that
            // aborts the whole load.
            if (fields.TryGetValue("priority", out value))
                created.Priority = (int)value;
            if (fields.TryGetValue("lang", out value))
                created.Lang = (string)value;
            return created;
        }

        /// <summary>
        /// Scans the loaded assemblies in AppDomain order and returns the first concrete
        /// TimeLimitedEvent subclass whose simple or full name matches, so "BossRush" finds a class
        /// of that name in any namespace. Assemblies whose types partly fail to load still
        /// contribute the types that did load.
        /// </summary>
        static Type FindEventType(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                var found = types.FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(TimeLimitedEvent).IsAssignableFrom(t) && !t.IsAbstract);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// An event with no game type of its own.
        /// </summary>
        [Serializable]
        sealed class PlainEvent : TimeLimitedEvent
        {
        }
		
		[MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPropertyChanged(string propertyName)
		{
			// Only the change to false raises OnEventsReceived. Other property names and the true
			// setting are ignored, and the base is not called.
			if (propertyName == "IsLoadingEvents" && isLoadingEvents == false)
			{
				if (OnEventsReceived != null) OnEventsReceived(this, null);
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnConstantUpdate()
        {
            // While a load runs, the update returns without calling the base. The base update
            // resumes only once the flag clears.
            if (isLoadingEvents)
            {
                return;
            }

            // The first load starts once, and only when connected. eventsList is set to an empty
            // list straight away, so later updates take the else branch.
            if (isNodeConnected && eventsList == null)
            {
                isLoadingEvents = true;

                eventsList = new List<TimeLimitedEvent>();

				FuncValue<Task> getEvent = async delegate
				{
                    // Waits for the CRM manager's data before reading which events are assigned to
                    // this component's template.
                    var crm = await CrmManager.Instance.WaitForDataAsync();

					// The pooled set collects requested ids and goes back to the pool when the
					// using block ends. Clear drops anything left from a previous user.
					using (var pooledEvents = HashSetPool<string>.Current.GetInstance(out var pooledSet))
					{
						var requestedEvents= pooledSet;
						requestedEvents.Clear();

						if (crm.templateDatas != null)
						{
							foreach(var templateData in crm.templateDatas)
							{
								// Only template data whose CRM name equals this component's
								// template id counts. Each provider's data is read as a JSON array
								// of objects with an id.
								if (templateData.crmName == CRMComponent.GetTemplateID(this))
								{
									foreach (var d in templateData.providersData)
									{
										if (!string.IsNullOrEmpty(d.data))
										{
											var value = JsonValue.Deserialize<JArray>(d.data);

											// The first non-empty id decides whether
											// templateVersion is taken from this template data.
											// The listed case leaves it unchanged.
											switch ((from token in value
													 where !string.IsNullOrEmpty(token.SafeValue<string>("id"))
													 select token.SafeValue<string>("id")).FirstOrDefault())
											{
												case "_garbage_string_used_for_backward_compatibility_with_omk2":	break;
												

												default:
													templateVersion = templateData.version;
													break;
											}

											// Every token's id is added to the requested set.
											foreach (var token in value)
											{
												requestedEvents.Add(token.SafeValue<string>("id"));
											}
										}
									}
								}
							}
						}

						// Waits until the component has started, or is destroyed, before touching
						// the list.
						await EnsureTemplateReady(CancellationToken.None);

						// Events the CRM does not name are removed later, each after a random
						// delay between 0.1 and 0.75 seconds. The removal itself happens in
						// eventsList_disposer, so it doesn't change the list during this loop.
						foreach (var evt in eventsList)
						{
							if (!requestedEvents.Contains(evt.Id))
							{
								Log.G.W(string.Format("{0}  was not detected in the EventIds will destroy {1}",
									GetType().Name, evt.Title));

								var callback = new MethodArguments(this, "TimeLimitedEventsComponent.eventsList_disposer", null, evt);
								// Tagged with the current generation, without incrementing it.
								callback.generation = generation;

								Destroy(evt, random.Next(100000, 750000) / 1e6f, callback);
							}
						}

						// Asks for the technical social events whose ids were requested.
						var task = await SocialEventManager.Instance.GetEvents(SocialEventManager.SocialEventType.TECHNICAL_EVENT, evt => requestedEvents.Contains(evt.Id));
						if (task.IsSucceeded)
						{
							// The lock is held across the whole loop, including the blocking node
							// lookups.
							lock (eventsList_access)
							{
								foreach (var evt in task.Result)
								{
									if(task.Result.Count > 0)
									{
										// For each event, if the server's copy of the node has no
										// matching network component, the event is forwarded to
										// it; if it has one, that component is asked to resync all
										// its properties.
										var node = NetworkingManager.Instance.GetNode(Id.nodeId, Role.SERVER).Wait();

										if (node != null)
										{
											var findTimeLimitedEvent = (from compo in node.Components
																		where compo.templateId == Id.templateId && compo.id == evt.Id
																		select compo).FirstOrDefault<NetworkComponent>();
											if (findTimeLimitedEvent == null)
											{
												TimeLimitedEventsComponent.C2S_ForwardSocialEventToNode(Id.nodeId, evt.Id);
											}
											else
											{
												findTimeLimitedEvent.TriggerSyncOfAllProperties();
											}
										}
										else
										{
											Log.G.E("TimeLimitedEvents.EventsList : can't find server node : nodeId = " + Id.nodeId);
										}
									}
									
								}
							}

							// Both timers are pushed 24 hours ahead before the status update
							// recomputes them.
							nextStartingEventTime = DateTime.UtcNow.AddHours(24);
							nextEndingEventTime = DateTime.UtcNow.AddHours(24);

							// This component's handlers go to S2C_OrderEvents only when this
							// program holds the server's node. Otherwise CalledOrder stays false,
							// and the status update below stops at once.
							if (isNodeConnectedToServer)
							{
                                List<EventHandler<IEnumerable<TimeLimitedEvent>>> handlers = new List<EventHandler<IEnumerable<TimeLimitedEvent>>> { OnEventsStarted, OnEventsFinished };
								TimeLimitedEventsComponent.S2C_OrderEvents(handlers);
							}
							else
							{
								Log.G.I("Socially authenticated in offline. TimeLimitedEvents won't start and finish events.");
							}

							var eventsStatusChangedCallback = new MethodArguments(this, "TimeLimitedEventsComponent.UpdateEventsStatus_disposer", null);
							eventsStatusChangedCallback.generation = generation;

                            UpdateEventsStatus(eventsStatusChangedCallback);

							// The field is cleared directly, bypassing the property, so
							// OnEventsReceived is not raised for this first load.
							isLoadingEvents = false;
						}
						else
						{
							// On a failed fetch, the error is reported and the flag cleared. The
							// empty eventsList stays, so the first load does not run again.
							Err.G.E(task.Err);
							isLoadingEvents = false;
							return;
						}
					}
				};
				// The update returns at once. The load continues asynchronously, and
				// isLoadingEvents holds off later updates in the meantime.
				getEvent().WrapErrors();
            }
            else
            {
                base.OnConstantUpdate();
            }
        }

        /// <summary>
        /// The component's node has its login: it can ask for its events.
        /// </summary>
        bool isNodeConnected
        {
            get { return IsInitialized && Session != null; }
        }

        /// <summary>
        /// This program holds the server's copy of the component's node.
        /// </summary>
        bool isNodeConnectedToServer
        {
            // Blocks on the node lookup each time it is read.
            get { return NetworkingManager.Instance.GetNode(Id.nodeId, Role.SERVER).Wait() != null; }
        }

        /// <summary>
        /// The component's node (its game object) and the template the CRM feeds it under.
        /// </summary>
        public NetworkId Id
        {
            // The node id is 0 when the component has no game object.
            get { return new NetworkId(GameObject?.Id ?? 0, CRMComponent.GetTemplateID(this)); }
        }

        /// <summary>
        /// The CRM names the time limited events under its "time_limited_event" feature.
        /// </summary>
        protected internal override string CrmTemplateID
        {
            get { return "time_limited_event"; }
        }

        /// <summary>
        /// Counts the loads of the list: a call kept for later (MethodArguments) runs only in the
        /// generation it was made in.
        /// </summary>
        int generation;

        /// <summary>
        /// The engine's random source, which the delays of the events taken out are drawn from.
        /// </summary>
        static readonly FastRandom random = new FastRandom();

        /// <summary>
        /// The events, as the parts of the node that the network keeps in step.
        /// </summary>
        internal IEnumerable<NetworkComponent> NetworkComponents
        {
            get { return Events.Select(e => new NetworkComponent(this, "EventsList", Id.templateId, e.Id)).ToList(); }
        }

        /// <summary>
        /// Waits until the component's template is applied (the component started).
        /// </summary>
        protected async Task EnsureTemplateReady(CancellationToken ct)
        {
            // Checks once per yield. Cancellation throws OperationCanceledException;
            // OnConstantUpdate passes CancellationToken.None.
            while (!Started && !Destroyed)
            {
                ct.ThrowIfCancellationRequested();
                await Task.Yield();
            }
        }

        /// <summary>
        /// The event goes after that many seconds: then the callback (which takes it out of the
        /// list) runs.
        /// </summary>
        protected void Destroy(TimeLimitedEvent evt, float delay, MethodArguments callback)
        {
            CallLater(callback, TimeSpan.FromSeconds(delay)).WrapErrors();
        }

        static async Task CallLater(MethodArguments callback, TimeSpan delay)
        {
            await Task.Delay(delay);
            callback.Invoke();
        }

        /// <summary>
        /// Removes the event under the lock and recomputes the timers. Remove matches by reference,
        /// so an equal event from a later reload is not affected.
        /// </summary>
        void eventsList_disposer(TimeLimitedEvent evt)
        {
            lock (eventsList_access)
                eventsList?.Remove(evt);
            RefreshNextEventTimers();
        }

        /// <summary>
        /// Continues the status loop. It builds the next callback with the current generation and
        /// runs the status update again, which schedules that callback.
        /// </summary>
        void UpdateEventsStatus_disposer()
        {
            var callback = new MethodArguments(this, "TimeLimitedEventsComponent.UpdateEventsStatus_disposer", null);
            callback.generation = generation;
            UpdateEventsStatus(callback);
        }

        /// <summary>
        /// Once ordered (S2C_OrderEvents), the events whose window opened are started and those
        /// whose window closed are finished (OnEventsStarted, OnEventsFinished); the callback runs
        /// at the next such moment.
        /// </summary>
        protected void UpdateEventsStatus(MethodArguments callback)
        {
            if (!CalledOrder)
            {
                // Without the server's order, the callback is disposed and nothing is scheduled,
                // so the loop ends here until another call restarts it.
                callback.Dispose();
                return;
            }
            var now = DateTime.UtcNow;
            var events = Events.ToList();
            // An event counts as started when it is running now and not yet in startedEvents, and
            // as finished when it is in startedEvents and past its EndDate. At 12:00, a started
            // event from 10:00 to 12:00 finishes and one from 12:00 to 14:00 starts, both in the
            // same pass.
            var started = events.Where(e => e.IsRunning(now) && !startedEvents.Contains(e.Id)).ToList();
            var finished = events.Where(e => startedEvents.Contains(e.Id) && now >= e.EndDate).ToList();
            foreach (var e in started)
            {
                startedEvents.Add(e.Id);
                e.Started = true;
            }
            foreach (var e in finished)
            {
                startedEvents.Remove(e.Id);
                e.Started = false;
            }
            // The timers are recomputed after the set changes and before the handlers run.
            RefreshNextEventTimers();
            if (started.Count > 0)
                OnEventsStarted?.Invoke(this, started);
            if (finished.Count > 0)
                OnEventsFinished?.Invoke(this, finished);
            // Waits until the earlier timer, at most 24 hours and at least zero. With a start at
            // 14:00, an end at 13:00 and now at 12:00, the next call comes in one hour. With no
            // events, both timers are DateTime.MaxValue and the wait is capped at 24 hours.
            var next = nextStartingEventTime < nextEndingEventTime ? nextStartingEventTime : nextEndingEventTime;
            var wait = next - DateTime.UtcNow;
            if (wait > TimeSpan.FromHours(24))
                wait = TimeSpan.FromHours(24);
            CallLater(callback, wait < TimeSpan.Zero ? TimeSpan.Zero : wait).WrapErrors();
        }

        /// <summary>
        /// The server's copy of the node takes the social event (as last read): the event is
        /// added to the list of its time limited events, and sent again.
        /// </summary>
        public static void C2S_ForwardSocialEventToNode(int nodeId, string eventId)
        {
            // Returns quietly when the server's node or the known social event is missing.
            // Otherwise every TimeLimitedEventsComponent on the node's game object gets the event.
            var node = NetworkingManager.Instance.GetNode(nodeId, Role.SERVER).Wait();
            var socialEvent = SocialEventManager.Instance.GetKnownEvent(eventId);
            if (node == null || socialEvent == null)
                return;
            foreach (var component in node.GameObject.AllComponents.OfType<TimeLimitedEventsComponent>())
                component.AddEvent(socialEvent);
        }

        void AddEvent(Ixtarex.OnlinePlatform.SocialEvent socialEvent)
        {
            var created = CreateEvent(socialEvent);
            if (created == null)
                return;
            // Participation comes from the CRM's current config. A null anywhere along that chain
            // gives false.
            created.CanParticipate = CRMComponent.Instance?.CrmConfig?.TimeLimitedEvents?.Participation?.Contains(created.Id) == true;
            created.TemplateVersion = templateVersion;
            lock (eventsList_access)
            {
                // An event already present by id is left as it is, so a forwarded event arriving
                // twice is added once.
                if (eventsList.Any(e => e.Id == created.Id))
                    return;
                eventsList.Add(created);
            }
            // Marks the list for network sync under the property name EventsList.
            World?.Synchronization?.SetComponentPropertyDirty(this, "EventsList");
        }

        /// <summary>
        /// The server orders the time limited events components whose start and finish handlers
        /// these are to start and finish their events.
        /// </summary>
        public static void S2C_OrderEvents(List<EventHandler<IEnumerable<TimeLimitedEvent>>> handlers)
        {
            // Walks every world's top-level game objects and all their descendants.
            var components = NetworkingManager.ProgramWorlds.SelectMany(w => w.Children.SelectMany(go => new[] { go }.Concat(go.AllChildren)))
                .SelectMany(go => go.AllComponents.OfType<TimeLimitedEventsComponent>());
            // List.Contains compares delegates by value, so any component whose two handlers equal
            // these is ordered too. That includes a component with no subscribers when this one
            // has none either.
            foreach (var component in components.ToList())
                if (handlers.Contains(component.OnEventsStarted) && handlers.Contains(component.OnEventsFinished))
                    component.CalledOrder = true;
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CRM_OnCRMDataSet(object sender, CRMComponent.CrmDataSetArgs crm)
        {
            // Before the first load, eventsList is null and the data change is ignored. Afterwards
            // the reload runs unawaited, and a null NewData gives an empty list.
            if (eventsList != null)
                _ = LoadEventsAsync(crm.NewData?.TimeLimitedEvents);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RefreshNextEventTimers()
        {
            // Example at 12:00: an unstarted event from 14:00 to 16:00 gives a next start of
            // 14:00. An unstarted one from 11:00 to 13:00 gives 12:00. A started event ending at
            // 13:00 gives a next end of 13:00. Events already past their end are left out of the
            // start timer.
            var now = DateTime.UtcNow;
            var events = Events.ToList();
            // The next moment something changes: an event not started yet starts, or a running
            // one ends (now, for those the update has not seen yet).
            nextStartingEventTime = events.Where(e => e.EndDate > now && !startedEvents.Contains(e.Id))
                .Select(e => e.StartDate > now ? e.StartDate : now).DefaultIfEmpty(DateTime.MaxValue).Min();
            nextEndingEventTime = events.Where(e => startedEvents.Contains(e.Id))
                .Select(e => e.EndDate).DefaultIfEmpty(DateTime.MaxValue).Min();
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetEventsTo<T>(ref List<T> list, Func<T, bool> predicate = null) where T : TimeLimitedEvent
		{
			// A null list is created; an existing one is appended to, not cleared. Only events of
			// type T that pass the predicate are added, or all of them when the predicate is null.
			if (list == null)
				list = new List<T>();
			foreach (var e in Events.OfType<T>())
				if (predicate == null || predicate(e))
					list.Add(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ForEach<T>(Action<T> action) where T : TimeLimitedEvent
		{
			// Runs over a copy of the list, so the action may cause changes to it.
			foreach (var e in Events.OfType<T>())
				action(e);
		}

        // Fast access
        static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            base.SetFastValue(token, level, value);
        }
    }

    /// <summary>
    /// A pointcut: where in the game it happened and the data that goes with it (as JSON).
    /// </summary>
    public class PointCutData
    {
		string location;
		public string Location
		{
			get { return location; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{ location = value; }
		}
		/// <summary>
		/// ValueString and Value are kept in step: setting either one rewrites the other.
		/// </summary>
		string stringValue;
		public string ValueString
		{
			get { return stringValue; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				stringValue = value;
				// A null or empty string clears Value. Any other text must be a JSON object, or
				// JObject.Parse throws.
				jsonValue = string.IsNullOrEmpty(value) ? null : JObject.Parse(value);
			}
		}
		JObject jsonValue;
		[Ixtarex.Util.SerializeIgnoreAttribute]
		public JObject Value
		{
			get { return jsonValue; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				jsonValue = value;
				// Writes compact JSON: a Value of {"a": 1} gives a ValueString of {"a":1}.
				stringValue = value?.ToString(Formatting.None);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointCutData()
		{}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointCutData(string location,string jsonString)
		{
			Location = location;
			ValueString = jsonString;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointCutData(string location, object value)
		{
			Location = location;
			// The value must serialize to a JSON object; JObject.FromObject throws for a plain
			// number or string.
			Value = value == null ? null : JObject.FromObject(value);
		}
	}

	/// <summary>
	/// A pointcut to check, after a delay (in frames).
	/// </summary>
	public class PointCutTrigger
	{
		uint delay;
		public uint Delay
		{
			get { return delay; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{ delay = value; }
		}
		
		PointCutData pointCut;
        public PointCutData PointCut
        {
			get { return pointCut; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{ pointCut = value; }
        }

		/// <summary>
		/// The session of the player whose CRM made the pointcut.
		/// </summary>
		public Ixtarex.OnlinePlatform.Session session;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointCutTrigger(PointCutData pointCut, uint delay = 1)
		{
			this.pointCut = pointCut;
			this.delay = delay;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointCutTrigger()
		{}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointCutTrigger(string location, string jsonData, uint delay = 1)
			: this(new PointCutData(location, jsonData), delay)
		{}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointCutTrigger(string location, object data, uint delay = 1)
			: this(new PointCutData(location, data), delay)
		{}

		/// <summary>
		/// The pointcut happened: the running game's CRM checks it (or keeps it until it has its
		/// data).
		/// </summary>
		public void Signal()
		{
			CRMComponent.Instance.TriggerPointCut(this);
		}
	}
}
