/*
 * Schedules the game's local push notifications from a rule table. When listening starts, a
 * schedule table controller is created with a five-minute refresh. Each refresh rebuilds its rule
 * set and then reschedules the profile's notifications: every entry gets one date, picked from its
 * debug, reschedule and schedule times, and entries whose last-login condition fails are skipped.
 * The component also shows the push permission alert and saves the profile's notification settings
 * on a matching answer. Debug-menu hooks list the chosen dates and fire timers when those dates
 * arrive.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.Notifications;
using Ixtarex.Util;
using Ixtarex.Logs;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Timers;
using Ixtarex.Engine.UI.Diagnostics;

namespace Game
{
	[Component("Game Specific/Notification", false)]
	public class GameNativeNotificationComponent : NotificationComponent
	{
		/// <summary>
		/// Setting the controller also points RuleSet at its Data, or at null for a null
		/// controller, so the two never disagree. It is assigned only when listening starts.
		/// </summary>
		GameScheduleDataTableController RuleSetController
		{
			get
			{
				return ruleSetController;
			}
			set
			{
				ruleSetController = value;
				RuleSet = ruleSetController?.Data;
			}
		}
		private GameScheduleDataTableController ruleSetController;
		/// <summary>
		/// Holds the timers DebugNotifications starts, keeping a reference to each one.
		/// </summary>
		List<System.Timers.Timer> debugTimers = new List<System.Timers.Timer>();

		public RuleSet<ScheduleConfig> RuleSet
		{
			get; set;
		}
		/// <summary>
		/// Held while the push permission alert is shown.
		/// </summary>
		public bool NeutralStateLocked
		{
			get; set;
		}
		public bool ReadyToSchedule
		{
			get; private set;
		}
		public override IScheduler Scheduler
		{
			get; protected set;
		}



		protected override void OnCreate()
		{
			base.OnCreate();

			// Removing before adding leaves exactly one subscription, even if OnCreate runs again
			// on the same instance.
			OnStartListening -= GameNotificationComponent_OnStartListening;
			OnStartListening += GameNotificationComponent_OnStartListening;
		}

		void GameNotificationComponent_OnStartListening(NotificationComponent notificationComponent)
		{
			RuleSetController = new GameScheduleDataTableController();
			// 5 × 60 = 300 seconds, kept as the controller's RefreshSeconds. Initialize fills the
			// rule set once right away and subscribes the controller's own RefreshData to
			// OnRefreshed.
			RuleSetController.Initialize(5.0f * 60);
			// This handler is added after Initialize added RefreshData, and a multicast delegate
			// runs its handlers in the order they were added. So on every refresh the rule set is
			// rebuilt before notifications are rescheduled.
			RuleSetController.OnRefreshed -= RuleSetController_OnRefreshed;
			RuleSetController.OnRefreshed += RuleSetController_OnRefreshed;
		}

		/// <summary>
		/// Schedules the notifications again once the rule table is refreshed.
		/// </summary>
		async void RuleSetController_OnRefreshed(object sender)
		{
			// Schedule notifications after data table is loaded.
			ScheduleNotifications(PlayerProfileComponent.Instance);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Mirrors OnCreate so the listening handler does not outlive the component.
			OnStartListening -= GameNotificationComponent_OnStartListening;
		}

		public override void OnStart()
		{
			base.OnStart();
			ProfileComponent profile = PlayerProfileComponent.Instance;
			profile.AddHandler(ProfileComponent.ProfileLoaded, this.OnProfileLoaded);
		}

		public override void OnStop()
		{
			base.OnStop();
			ProfileComponent profile = PlayerProfileComponent.Instance;
			// Passes the same method group as OnStart, so RemoveHandler matches the delegate that
			// AddHandler received.
			profile.RemoveHandler(ProfileComponent.ProfileLoaded, this.OnProfileLoaded);
		}

		void OnProfileLoaded(IRoutedEventNode sender, ProfileComponent.ProfileEventArgs e)
		{
		}

		/// <summary>
		/// Being async void, it cannot be awaited, and callers do not see when the alert closes or
		/// the save ends.
		/// </summary>
		public async void AskForPushNotifications(bool accepted = true)
		{
            var richButton = new AlertBuilder.AlertRichButton.RichButtonConfig()
            {
                Title = World.Localization.Get("LOC_NOTIFICATIONS_RICH_STRING"),
                MessageTitle = World.Localization.Get("LOC_NOTIFICATIONS_RICH_STRING1"),
                MessageContent = World.Localization.Get("LOC_NOTIFICATIONS_ALERT_SHORT"),
                ButtonText = World.Localization.Get("LOC_SETTINGS_OPTION_NOTIFICATIONS_PN"),
                CancelText = World.Localization.Get("LOC_NOTIFICATIONS_ALERT_DENY"),
                ResponseAcceptText = World.Localization.Get("LOC_NOTIFICATIONS_ALERT_ALLOW"),
                ResponseDenyText = World.Localization.Get("LOC_NOTIFICATIONS_ALERT_SETTINGS"),
                ResponseCancelText = World.Localization.Get("LOC_BTN_LATER"),
            };

			this.NeutralStateLocked = true;
			string answer = await AlertBuilder.CreateRichButtonAlert(richButton).Show();
			this.NeutralStateLocked = false;

			// With the default accepted = true, an ACCEPTED or NO answer enables notifications,
			// resets their settings and saves the profile. With accepted = false, DENIED or NO
			// pass this test, but the inner check needs accepted, so nothing changes.
			if ((answer == (accepted ? "ACCEPTED" : "DENIED")) || answer == "NO")
			{
				if (accepted)
				{
                    //Hack to change state from Firebase's internal NOT_DETERMINED to DENIED by asking

					var profile = PlayerProfileComponent.Instance;
                    profile.ConfigureNotifications(enabled: accepted, resetSettings: true);
                    // With CancellationToken.None the save cannot be cancelled, and the method
                    // returns only after the save ends.
                    await profile.SaveAsync(CancellationToken.None);
					return;
				}
			}
            else if (answer == "YES")
			{
			}
		}

		void RuleSet_OnPropertyUpdated(ScheduleConfig sender, string propName)
		{
			var character = PlayerProfileComponent.Instance;
			if (character != null)
			{
				try { ScheduleNotifications(PlayerProfileComponent.Instance); }
				catch (Exception e) { Ixtarex.Log.Error(e.ToString()); }
			}
		}

		/// <summary>
		/// Does nothing without a rule table. Otherwise it appends the table's TempNotifications that
		/// the profile list does not hold yet and schedules every TempNotificationData entry whose
		/// condition passes.
		/// Entries of other types are ignored.
		/// </summary>
		public void ScheduleNotifications(PlayerProfileComponent profile)
		{
			// RuleSetController is assigned only when listening starts, so any earlier call
			// returns here.
			if (RuleSetController == null) return;

			// Except compares by Equals, and TempNotificationData overrides none. So a table entry
			// is skipped only when that same object is already in the list.
			profile.Notifications.AddRange(RuleSetController.Data.TempNotifications.Except(profile.Notifications));
			// Walks from the last entry to the first. Nothing is removed, so skipped entries stay
			// in the list for the next call.
			for (int i = profile.Notifications.Count - 1; i >= 0; --i)
			{
				TempNotificationData data = profile.Notifications[i] as TempNotificationData;
				if (data != null)
				{
					// None entries are scheduled without checks. Every other condition starts as
					// skipped (remove = true), and only the two login cases can clear that, so
					// HasUnclaimedMailItems entries are never scheduled here.
					if (data.ConditionType != TempNotificationData.NotificationCondition.None)
					{
						bool remove = true;

						switch (data.ConditionType)
						{
						case TempNotificationData.NotificationCondition.LastLoginTimeBefore:
						{
							DateTime lastLogin = profile.LastLoginForCalendar;
							if (data.DebugConditionDateTime != new DateTime())
							{
								lastLogin = data.DebugConditionDateTime;
							}
							else
							{
								// Kept when the profile's calendar last login is at or after
								// ConditionDateTime. With a condition at 12:00, a login at 11:00
								// skips the entry, and a login at 12:00 schedules it.
								remove = lastLogin < data.ConditionDateTime;
							}
						}
						break;
						case TempNotificationData.NotificationCondition.LastLoginTimeAfter:
						{
							// Compares the current UTC time, not the profile's login, so the entry
							// is scheduled only until ConditionDateTime has passed.
							DateTime lastLogin = DateTime.UtcNow;
							if (data.DebugConditionDateTime != new DateTime())
							{
								lastLogin = data.DebugConditionDateTime;
							}
							else
							{
								remove = lastLogin > data.ConditionDateTime;
							}
						}
						break;
						}

						if (remove)
						{
							continue;
						}
					}

					// A non-empty LocKey wins over Key as the identifier handed to the scheduler.
					string key = string.IsNullOrEmpty(data.LocKey) ? data.Key : data.LocKey;
					// A DateTime left at its default counts as unset. DebugScheduleDateTime
					// overrides everything. Otherwise a set RescheduleDateTime, itself overridden
					// by DebugRescheduleDateTime, replaces ScheduleDateTime. Schedule 10:00 and
					// reschedule 12:00 give 12:00; adding a debug reschedule of 13:00 gives 13:00.
					DateTime dateTime = data.ScheduleDateTime;
					if (data.DebugScheduleDateTime != new DateTime())
					{
						dateTime = data.DebugScheduleDateTime;
					}
					else if (data.RescheduleDateTime != new DateTime())
					{
						dateTime = data.RescheduleDateTime;
						if (data.DebugRescheduleDateTime != new DateTime())
						{
							dateTime = data.DebugRescheduleDateTime;
						}						
					}

					Scheduler.Schedule(key, dateTime);
				}
			}
		}

		public void CancelNotifications()
		{

		}

		public void RefreshNotifications(PlayerProfileComponent profile)
		{
			// Nothing is scheduled until the profile has accepted push notifications.
			if (profile.HasAcceptedPushNotifications == false)
			{
				return;
			}

			ScheduleNotifications(profile);
		}

		/// <summary>
		/// Lists every TempNotificationData's key and chosen date in one alert, using the same date
		/// choice as ScheduleNotifications but no condition checks. A timer is armed for each date
		/// still ahead.
		/// </summary>
		public void DebugNotifications(PlayerProfileComponent profile)
		{
			AlertBuilder builder = AlertBuilder.Create();
			foreach (var notification in profile.Notifications)
			{
				TempNotificationData data = notification as TempNotificationData;
				if (data != null)
				{
					string key = string.IsNullOrEmpty(data.LocKey) ? data.Key : data.LocKey;
					DateTime dateTime = data.ScheduleDateTime;
					if (data.DebugScheduleDateTime != new DateTime())
					{
						dateTime = data.DebugScheduleDateTime;
						
					}
					else if (data.RescheduleDateTime != new DateTime())
					{
						dateTime = data.RescheduleDateTime;

						if (data.DebugRescheduleDateTime != new DateTime())
						{
							dateTime = data.DebugRescheduleDateTime;
					
						}
					}

					builder.AddButton(key + "\n" + dateTime);

					DateTime debugDate = dateTime;
					DateTime realDate = DateTime.UtcNow;

					// Milliseconds until the date, measured against UTC now; a date 90 seconds
					// ahead gives 90000.
					double interval = (debugDate - realDate).TotalMilliseconds;
					// System.Timers.Timer takes only intervals above zero and up to int.MaxValue
					// milliseconds (about 24.8 days). Past dates and later ones get no timer.
					if (interval > 0 && interval <= int.MaxValue)
					{
						debugTimers.Add(new System.Timers.Timer(interval));
						// AutoReset defaults to true, so this handler fires again every interval.
						// System.Timers.Timer raises Elapsed on a thread-pool thread.
						debugTimers[debugTimers.Count - 1].Elapsed += delegate (object timerSender, ElapsedEventArgs timerEvent)
						{
							TimeSpan span = debugDate - DateTime.UtcNow;
							// Shows the entry, the time the timer was armed, and the time left to
							// the date, which is near zero on the first firing.
							AlertBuilder.Create().AddButton(notification + "\n" + realDate + "\n" + span).Show();
						};
						debugTimers[debugTimers.Count - 1].Start();
					}
				}
			}
			builder.Show();
		}

		/// <summary>
		/// Debug-menu entries under PN that look the component up on the player profile. The
		/// null-conditional skips the call when there is no profile.
		/// </summary>
		[Debug("PN")]
		public static void AskForPN()
		{
			PlayerProfileComponent.Instance?.GetComponent<GameNativeNotificationComponent>().AskForPushNotifications();
		}
		[Debug("PN")]
		public static void DebugPN()
		{
			PlayerProfileComponent.Instance?.GetComponent<GameNativeNotificationComponent>().DebugNotifications(PlayerProfileComponent.Instance);
		}

		[Debug("PN")]
		public static bool LocalPNEnabled
		{
			get
			{
				return LocalNotificationConfig.LocalNotificationEnabled;
			}
			set
			{
				LocalNotificationConfig.LocalNotificationEnabled = value;
				// Saves right after the switch changes; the discard drops the task, so the setter
				// does not wait for the save.
				if (PlayerProfileComponent.Instance is PlayerProfileComponent playerProfile)
				{
					// Rescheduler Debug Push Notification is quickly killed when variable is not saved.
					_ = playerProfile.SaveAsync(CancellationToken.None);
				}
			}
		}
	}

	/// <summary>
	/// One notification to schedule. Any DateTime field left at its default counts as unset in
	/// ScheduleNotifications and DebugNotifications.
	/// </summary>
	public class TempNotificationData
	{
		public enum NotificationCondition
		{
			None,
			LastLoginTimeBefore,
			LastLoginTimeAfter,
			HasUnclaimedMailItems,
		}

		public string Key;
		public string LocKey;
		public NotificationCondition ConditionType;
		internal DateTime ConditionDateTime;
		internal DateTime ScheduleDateTime;

		internal DateTime DebugConditionDateTime;
		internal DateTime DebugScheduleDateTime;

		internal DateTime RescheduleDateTime;
		internal DateTime DebugRescheduleDateTime;

	/// <summary>
	/// Starts with no condition, so such an entry is scheduled without checks.
	/// </summary>
	public TempNotificationData(string key, string locKey)
		{
			Key = key;
			LocKey = locKey;
			ConditionType = NotificationCondition.None;
		}
	}

	public class GameNotificationRuleSet : RuleSet
	{
		/// <summary>
		/// The set that ScheduleNotifications merges into the profile's notification list.
		/// </summary>
		public HashSet<TempNotificationData> TempNotifications = new HashSet<TempNotificationData>();
	}

	/// <summary>
	/// The game's schedule table controller: Data is the game's rule set, refreshed from the table each time the
	/// table is refreshed.
	/// </summary>
	public class GameScheduleDataTableController : ScheduleDataTableController
	{
		/// <summary>
		/// Get-only, so the same object lives as long as the controller, and RuleSet keeps pointing
		/// at it.
		/// </summary>
		public GameNotificationRuleSet Data { get; } = new GameNotificationRuleSet();

		/// <summary>
		/// Seconds between two refreshes of the rules, as the notification component asks.
		/// </summary>
		public float RefreshSeconds { get; private set; }

		public void Initialize(float refreshSeconds)
		{
			RefreshSeconds = refreshSeconds;
			// Removing before adding keeps one RefreshData subscription, even if Initialize is
			// called twice.
			OnRefreshed -= RefreshData;
			OnRefreshed += RefreshData;
			// Fills Data once right away instead of waiting for the first refresh.
			RefreshRuleSet(Data);
		}

		void RefreshData(object sender)
		{
			RefreshRuleSet(Data);
		}
	}

	/// <summary>
	/// Whether local notifications are enabled (the debug menu's switch).
	/// </summary>
	public static class LocalNotificationConfig
	{
		public static bool LocalNotificationEnabled { get; set; }
	}
	
}
