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
        object eventsList_access = new object();
        List<TimeLimitedEvent> eventsList;

		public bool ForceEventOrdering
		{
			get { return forceEventOrdering; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { forceEventOrdering = value; }
		}

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.StreamCompare)]
        protected List<TimeLimitedEvent> EventsList
        {
			get { return eventsList; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { eventsList = value; }
        }

        DateTime nextStartingEventTime;
        DateTime nextEndingEventTime;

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
            var crm = CRMComponent.Instance;
            if (crm != null)
                crm.CrmDataSet -= CRM_OnCRMDataSet;
            base.OnDestroy();
        }

        /// <summary>
        /// Listens to the CRM: the events it names are loaded each time its data is set.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            var crm = CRMComponent.Instance;
            if (crm == null)
                return;
            crm.CrmDataSet += CRM_OnCRMDataSet;
            if (crm.CrmConfig != null)
                _ = LoadEventsAsync(crm.CrmConfig.TimeLimitedEvents);
        }

        /// <summary>
        /// The events known (those the CRM names), in their order.
        /// </summary>
        public IEnumerable<TimeLimitedEvent> Events
        {
            get
            {
                lock (eventsList_access)
                    return eventsList == null ? new List<TimeLimitedEvent>() : eventsList.ToList();
            }
        }

        /// <summary>
        /// The events whose time window holds the present.
        /// </summary>
        public IEnumerable<TimeLimitedEvent> RunningEvents
        {
            get { return Events.Where(e => e.IsRunning(DateTime.UtcNow)).ToList(); }
        }

        System.Collections.Generic.HashSet<string> startedEvents = new System.Collections.Generic.HashSet<string>();

        /// <summary>
        /// Reads the events the CRM names (participation and advertisement) from the social
        /// service; those the player takes part in can be participated.
        /// </summary>
        public async Task LoadEventsAsync(TimeLimitedEventsInfo info, CancellationToken ct = default(CancellationToken))
        {
            var participation = info?.Participation ?? new List<string>();
            var ids = participation.Concat(info?.Advertisement ?? new List<string>()).Distinct().ToList();
            if (Session == null)
                return;
            IsLoadingEvents = true;
            try
            {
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
                if (forceEventOrdering)
                    list = list.OrderByDescending(e => e.Priority).ThenBy(e => e.StartDate).ToList();
                lock (eventsList_access)
                    EventsList = list;
                RefreshNextEventTimers();
            }
            catch (Exception e)
            {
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
            var fields = socialEvent.Fields ?? new Dictionary<string, JToken>();
            TimeLimitedEvent created = null;
            JToken typeName;
            if (fields.TryGetValue("type", out typeName))
            {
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
            if (fields.TryGetValue("priority", out value))
                created.Priority = (int)value;
            if (fields.TryGetValue("lang", out value))
                created.Lang = (string)value;
            return created;
        }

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
			// Runs only for the IsLoadingEvents notification while the field is false, which is
			// when loading has finished. The event args are null.
			if (propertyName == "IsLoadingEvents" && isLoadingEvents == false)
			{
				if (OnEventsReceived != null) OnEventsReceived(this, null);
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnConstantUpdate()
        {
            // While loading, base.OnConstantUpdate is skipped as well.
            if (isLoadingEvents)
            {
                return;
            }

            base.OnConstantUpdate();

            var now = DateTime.UtcNow;
            if (now < nextStartingEventTime && now < nextEndingEventTime)
                return;
            var events = Events.ToList();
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
            RefreshNextEventTimers();
            if (started.Count > 0)
                OnEventsStarted?.Invoke(this, started);
            if (finished.Count > 0)
                OnEventsFinished?.Invoke(this, finished);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CRM_OnCRMDataSet(object sender, CRMComponent.CrmDataSetArgs crm)
        {
            _ = LoadEventsAsync(crm.NewData?.TimeLimitedEvents);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RefreshNextEventTimers()
        {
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
			if (list == null)
				list = new List<T>();
			foreach (var e in Events.OfType<T>())
				if (predicate == null || predicate(e))
					list.Add(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ForEach<T>(Action<T> action) where T : TimeLimitedEvent
		{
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
		string stringValue;
		public string ValueString
		{
			get { return stringValue; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				stringValue = value;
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
	}
}
