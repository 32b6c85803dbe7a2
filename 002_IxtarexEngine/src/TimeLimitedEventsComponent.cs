using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform.StandardCrm;
using Ixtarex.OnlinePlatform.SocialEvent;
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
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
		}

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.StreamCompare)]
        protected List<TimeLimitedEvent> EventsList
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
        }

        DateTime nextStartingEventTime;
        DateTime nextEndingEventTime;

        bool CalledOrder = false;
        public bool isLoadingEvents = false;

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.NotifySet)]
        [TemplateIgnore(true)]
        public bool IsLoadingEvents
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
        }

		public event EventHandler OnEventsReceived;
		public event EventHandler<System.Collections.Generic.IEnumerable<TimeLimitedEvent>> OnEventsStarted;
		public event EventHandler<System.Collections.Generic.IEnumerable<TimeLimitedEvent>> OnEventsFinished;

        int templateVersion;
		public int TemplateVersion
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            ObjectPool<MethodArguments>.Destroy();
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

            if (isNodeConnected && eventsList == null)
            {
                // Set before the async work so later calls return at the top; together with the
                // non-null eventsList this keeps loading from starting twice.
                isLoadingEvents = true;

                eventsList = new List<TimeLimitedEvent>();

				FuncValue<Task> getEvent = async delegate
				{
                    var crm = await CrmManager.Instance.WaitForDataAsync();

					// The pooled set may still hold ids from an earlier use, hence the Clear.
					using (var pooledEvents = HashSetPool<string>.Current.GetInstance(out var pooledSet))
					{
						var requestedEvents= pooledSet;
						requestedEvents.Clear();

						if (crm.templateDatas != null)
						{
							foreach(var templateData in crm.templateDatas)
							{
								// Only template data whose crmName matches this component's
								// template id contributes ids.
								if (templateData.crmName == CRMComponent.GetTemplateID(this))
								{
									foreach (var d in templateData.providersData)
									{
										if (!string.IsNullOrEmpty(d.data))
										{
											var value = JsonValue.Deserialize<JArray>(d.data);

											// Only the first non-empty id in each provider's array
											// decides the version. If it is the compatibility
											// marker, templateVersion keeps its earlier value;
											// otherwise it takes this template data's version.
											// Every id, the marker included, is still added to the
											// requested set below.
											switch ((from token in value
													 where !string.IsNullOrEmpty(token.SafeValue<string>("id"))
													 select token.SafeValue<string>("id")).FirstOrDefault())
											{
												case "_garbage_string_used_for_backward_compatibility_with_omk2":	break;
												

												default:
													templateVersion = templateData.version;
													break;
											}

											foreach (var token in value)
											{
												requestedEvents.Add(token.SafeValue<string>("id"));
											}
										}
									}
								}
							}
						}

						// The template must be ready before listed events are compared and
						// fetched.
						await EnsureTemplateReady(CancellationToken.None);

						foreach (var evt in eventsList)
						{
							if (!requestedEvents.Contains(evt.Id))
							{
								Log.G.W(string.Format("{0}  was not detected in the EventIds will destroy {1}",
									GetType().Name, evt.Title));

								var callback = new MethodArguments(this, "TimeLimitedEventsComponent.eventsList_disposer", null, evt);
								callback.generation = generation;

								// The delay is 1e5..75e4 divided by 1e6, i.e. between 0.1 and
								// 0.75, so several removed events are not all destroyed at the
								// same moment.
								Destroy(evt, Random.Range(1e5f, 75e4f) / 1e6f, callback);
							}
						}

						// Only events whose id is in the requested set are fetched.
						var task = await SocialEventManager.Instance.GetEvents(SocialEventManager.SocialEventType.TECHNICAL_EVENT, evt => requestedEvents.Contains(evt.Id));
						if (task.IsSucceeded)
						{
							lock (eventsList_access)
							{
								foreach (var evt in task.Result)
								{
									if(task.Result.Count > 0)
									{
										var node = NetworkingManager.Instance.GetNode(Id.nodeId, Role.SERVER).Wait();

										if (node != null)
										{
											var findTimeLimitedEvent = (from compo in node.Components
																		where compo.templateId == Id.templateId && compo.id == evt.Id
																		select compo).FirstOrDefault<NetworkComponent>();
											// If the server node has no component with this
											// event's id, the event is forwarded to it; otherwise
											// the existing one re-syncs all its properties.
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

							// Both timers default to 24 hours from now.
							nextStartingEventTime = DateTime.UtcNow.AddHours(24);
							nextEndingEventTime = DateTime.UtcNow.AddHours(24);

							// Start and finish handlers are ordered only when connected to the
							// server; offline, events are never started or finished.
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

							// Clearing the flag lets OnPropertyChanged report that events were
							// received.
							isLoadingEvents = false;
						}
						else
						{
							// The flag is cleared but eventsList stays non-null, so the check
							// above never starts loading again after a failed fetch.
							Err.G.E(task.Err);
							isLoadingEvents = false;
							return;
						}
					}
				};
				getEvent().WrapErrors();
            }
            else
            {
                base.OnConstantUpdate();
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CRM_OnCRMDataSet(object sender, CRMComponent.CrmDataSetArgs crm)
        {}

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RefreshNextEventTimers()
        {
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetEventsTo<T>(ref List<T> list, Func<T, bool> predicate = null) where T : TimeLimitedEvent
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ForEach<T>(Action<T> action) where T : TimeLimitedEvent
		{}

        // Fast access
        static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }

    public class PointCutData
    {
		string location;
		public string Location
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
		}
		string stringValue;
		public string ValueString
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
		}
		JObject jsonValue;
		[Ixtarex.Util.SerializeIgnoreAttribute]
		public JObject Value
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointCutData()
		{}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointCutData(string location,string jsonString)
		{}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointCutData(string location, object value)
		{
		}
	}

	public class PointCutTrigger
	{
		uint delay;
		public uint Delay
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
		}
		
		PointCutData pointCut;
        public PointCutData PointCut
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointCutTrigger(PointCutData pointCut, uint delay = 1)
		{}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointCutTrigger()
		{}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointCutTrigger(string location, string jsonData, uint delay = 1)
		{}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointCutTrigger(string location, object data, uint delay = 1)
		{}
	}
}
