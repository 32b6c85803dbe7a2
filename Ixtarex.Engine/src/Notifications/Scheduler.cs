/*
 * Defines rows of a string-keyed schedule table and a scheduler that turns a config or key into a
 * notification and routes it. Schedule(TConfig) works out a date, drops dates outside the allowed
 * time range and builds NotificationArgs, which Schedule(NotificationArgs) wraps in an async
 * action that checks the rule set, clears same-id entities from its World, then hands the
 * notification to the attached system, sets up a simulated schedule component, or stores the raw
 * args on an entity. Cancel removes matching entities and tells the system. Both run their action
 * at once when ReadyToSchedule is true, otherwise through PendingScheduleRequests.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Ixtarex.Util;
using Ixtarex.Engine;
using static Ixtarex.Engine.Math;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Languages = Ixtarex.Engine.Culture;

namespace Ixtarex.Engine.Notifications {
	public class ScheduleDataTableItem : TableLoader.GenericElement<string> {
		public string Id					{ get; set; }
		public string MenuRedirection		{ get; set; }
		public long?  Delay					{ get; set; }
		public long?  Timeout				{ get; set; }
		
		public string LocalizedMessageId { get; set; }
		public bool? IsMessageTimeAbsolute { get; set; }
		public bool? Enabled { get; set; }
	}

	public class ScheduleDataTable<TConfig> : TableLoader.GenericTable<string, TConfig> where TConfig : ScheduleDataTableItem {
	}

	public class ScheduleDataTable : ScheduleDataTable<ScheduleDataTableItem> { }

	public class Scheduler<TConfig> : IScheduler where TConfig : ScheduleConfig {
		private bool _ReadyToSchedule = false;
		public bool ReadyToSchedule {
			get { 

				// Reading clears the flag while any request is queued, and it stays false after
				// the queue empties until set again; for example, set to true with one action
				// pending, a read returns false and stores false.
				_ReadyToSchedule = _ReadyToSchedule && PendingScheduleRequests.Count == 0;
				return _ReadyToSchedule; 
			}
			set { _ReadyToSchedule = value; }
		}

		private bool LOGGED_EMPTY_PENDING_COMPLETION_SOURCE;
		private bool LOGGED_EMPTY_EXISTING_COMPLETION_SOURCE;
		private bool LOGGED_NON_EMPTY_EXISTING_COMPLETION_SOURCE;

		private Queue<Action> PendingScheduleRequests = new Queue<Action>();

		public World World { get; }
		private RuleSet<TConfig> _RuleSet;
		
		private INotificationSystem AssociatedSystem;
		public bool IsDelayReduced { private get; set; } = false;
		public bool SimulateDelay { get; set; } = false;
		public bool AlwaysScheduleIfInPast { get; set; } = false;

		private TimeSpanRange _TimeRange = new TimeSpanRange(TimeSpan.FromDays(0.0), TimeSpan.FromDays(365));
		
		/// <summary>
		///  property RuleSet
		/// </summary>
		public RuleSet<TConfig> RuleSet {
			set {
				this._RuleSet = value;
			}
		}

		/// <summary>
		///  property System
		/// </summary>
		public INotificationSystem System {
			set {
				this.AssociatedSystem = value;
			}
		}

		public bool Verbose { get; set; } = false;

		public Scheduler(INotificationSystem system) {
			World = new World(system.ProcessSource);
			AssociatedSystem = system;
		}

		public TimeSpanRange TimeRange {
			// A new range is kept only when it compares greater than the current one, otherwise
			// the assignment is dropped; the starting range is 0 to 365 days.
			set {
				if(value.CompareTo(_TimeRange) > 0)
					_TimeRange = value;
			}
		}

		/// <summary>
		/// A notification its rule lets through is handed to the device's notification system,
		/// unless its date has passed by more than the system's framework still takes.
		/// </summary>
		public void Schedule(NotificationArgs args, bool cancelPrevious = true) {
			// As an async lambda run through Action, it hands control back to the caller at its
			// first await, and its exceptions are not thrown to Schedule's caller.
			var schedAction = new Action(async () => {

				if (_RuleSet != null && !_RuleSet.Validate(args))
					return;

				// Destroying entities with the same UniqueId first makes a new notification
				// replace an earlier one.
				if (cancelPrevious)
					await World.Execute(m => m.EnumerateAsync(), _ => {
						foreach (var entity in _) {
							if (entity.Components.FirstOfType<ScheduleEntityComponent>().NotificationId == args.UniqueId)
								World.Destroy(entity);
						}
						return true;
					});
				
				var processEntity = World.CreateCustomEntity(new ProcessEntity());
				ScheduleEntityComponent scheduleSimulator = null;

				if (AssociatedSystem != null)
				{
					// In simulation the system's own Schedule is never called; the component stays
					// disabled until ScheduleAsync finishes below.
					if (SimulateDelay)
					{
						scheduleSimulator = processEntity.Components.Get<ScheduleEntityComponent>();
                        scheduleSimulator.Scheduler = this;
                        scheduleSimulator.Enabled = false;
                        scheduleSimulator.NotificationId = args.UniqueId;						
					}
					else
					{
						long timeout = AssociatedSystem.GetFrameworkProps().timeout;
						// A timeout of long.MaxValue never schedules; otherwise the date plus
						// timeout must reach the snapshot time, e.g. date 1000 and timeout 500
						// pass at snapshot 1400 but are dropped at 1600.
						if (timeout != long.MaxValue && args.Date.ToUTCTimeSpan().TotalMilliseconds + timeout >= AssociatedSystem.GetSnapshotTime())
						{
							AssociatedSystem.Schedule(args);
						}
					}
				}
				else
				{
					// Without a system the args stay on the entity, where Cancel still finds them
					// by UniqueId.
					var rawNotif = processEntity.AddComponent<RawNotificationEntityComponent>();
					rawNotif.NotificationArgs = args;
				}

				// Lets the world act on the entities just created or destroyed; the returned value
				// is discarded.
				await World.ExecuteOne<ProcessWorldMessage,int>(m => m.ProcessAsync(), _ => {
					return 0;
				});

				if (scheduleSimulator != null)
				{
					// Success is recorded before the simulator is enabled, so it is set whenever
					// the component runs.
					await World.ExecuteOne<ScheduleWorldMessage, bool>(m => m.ScheduleAsync(), async _ =>
					{
						bool ret = await _;
						scheduleSimulator.Success = ret;
						scheduleSimulator.Enabled = true;
						return ret;
					});
				}
			});

			// When not ready, the action is queued and run later, in the order it was queued.
			if (ReadyToSchedule)
				schedAction();
			else
			{
				PendingScheduleRequests.Enqueue(schedAction);
				ConsumeScheduleRequest();
			}
		}

		/// <summary>
		/// Reads _RuleSet directly, so a rule set must be assigned before this overload is used.
		/// </summary>
		public void Schedule(string cfgKey, DateTime? eventDate = null, DateTime? displayDate = null, string defaultMsg = null) {
			var cfg = _RuleSet.MatchingRule(cfgKey);
			Schedule(cfg, null, eventDate, displayDate, defaultMsg);
		}

		public void Schedule(TConfig cfg, string custom_type = null, DateTime? eventDate = null, DateTime? displayDate = null, string defaultMsg = null) {
			string effectiveKey;

			// A config without a key falls back to the rule set's first key, or an empty key when
			// there are no keys.
			if(cfg.Key == null)
				effectiveKey = _RuleSet.keys.Count > 0 ? _RuleSet.keys[0] : Strings.Empty;
			else
				effectiveKey = cfg.Key;

			DateTime effectiveDate;
			DateTime utcNow = DateTime.UtcNow;

			// Without an event date the rule's delay (milliseconds), as the system counts it, sets
			// when it shows.
			if(eventDate == null && AssociatedSystem != null) {
				if(cfg.Delay != null) {
					// The converted delay is added as milliseconds to local now.
					effectiveDate = DateTime.Now.AddMilliseconds((double)AssociatedSystem.ToRelativeTimespan(cfg.Delay));
				} else {
					effectiveDate = DateTime.Now;
				}
			} else
				effectiveDate = eventDate ?? DateTime.Now;

			// Both sides end up in UTC, so local and UTC clocks cancel; a date 2 s in the past
			// gives -2000 ms, below the default range's 0-day lower end.
			TimeSpan howLongFromNow = effectiveDate.ToUniversalTime().Subtract(utcNow);
			double msFromNow = howLongFromNow.TotalMilliseconds;

			bool beyondInterval = !_TimeRange.Contains(howLongFromNow);
			
			// AlwaysScheduleIfInPast lets any out-of-range date through, far-future ones included,
			// not only past ones.
			if (beyondInterval && !AlwaysScheduleIfInPast) {
				if(Verbose) {
					Log.Info("[Scheduler] Ignoring notification with uniqueId: \"" + effectiveKey + "\"");
				}
				return;
			}
			
			// Configs equal to the rule set's EmptyConfig are skipped, with a log line only when
			// Verbose.
			if(!cfg.Equals(_RuleSet.EmptyConfig)) {

				MessageId messageId = null;

				// The message id is built with English only when the rule names a localized
				// message; otherwise it stays null.
				if(cfg.LocalizedMessageId != null)
					messageId = new MessageId(cfg.LocalizedMessageId, Languages.ENGLISH);
				
				NotificationArgs args = new NotificationArgs(effectiveKey, effectiveDate, cfg, messageId, displayDate, defaultMsg, custom_type);

				if (Verbose) {
                    Log.Info("[Scheduler] Scheduling: " + args);
				}

                // Uses the default cancelPrevious, so scheduling the same key again replaces the
                // earlier entity.
                Schedule(args);
			} else if(Verbose) {
				Log.Info("[Scheduler] Not scheduling inexistent configuration with uniqueId: \"" + effectiveKey + "\"");
			}
		}

		public void Cancel(string cfgKey, bool forceOnMainContext = true) {
			// Only UniqueId is filled; this is the args object the system's Cancel receives.
			NotificationArgs args = new NotificationArgs() {
				UniqueId = cfgKey
			};

			Action cancelAction = new Action(async () => {
				// World changes are moved onto the main thread unless the caller opts out.
				if (forceOnMainContext && Thread.CurrentThread != MainThread.Instance.Thread)
					await Tasks.MainThread;

				if (Verbose) {
					Log.Info("[Scheduler] Canceling: " + args); 
				}

				// Matches both simulated entities by NotificationId and raw entities by their
				// stored UniqueId.
				await World.Execute(m => m.EnumerateAsync(), _ => {
					foreach (var entity in _) {
						var e = entity.Components.FirstOfType<ScheduleEntityComponent>();
						if (e.NotificationId == cfgKey)
							World.Destroy(entity);
						else {
							var e2 = entity.Components.FirstOfType<RawNotificationEntityComponent>();
							if (e2 != null && e2.NotificationArgs.UniqueId == cfgKey)
								World.Destroy(entity);
						}
					}
					return true;
				});
				
				if(AssociatedSystem != null) {
                    AssociatedSystem.Cancel(args);
                }

				await World.ExecuteOne<ProcessWorldMessage, int>(m => m.ProcessAsync(), _ => {
					return 0;
				});
                
			});

			if(ReadyToSchedule)
				cancelAction();
			else
			{
				PendingScheduleRequests.Enqueue(cancelAction);
				ConsumeScheduleRequest();
			}
		}

		private void ConsumeScheduleRequest() {
			if(PendingScheduleRequests.Count > 0) {
				// The action stays at the head of the queue while its synchronous part runs and is
				// removed only afterwards.
				var action = PendingScheduleRequests.Peek();
				action();
				PendingScheduleRequests.Dequeue();

				Log.Info("ScheduleManager -> Queued API key");
			}
		}
	}
}
