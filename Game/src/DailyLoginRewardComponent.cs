using Game.Util;
using Ixtarex.Engine;
using Ixtarex.Aspects;
using Ixtarex.OnlinePlatform;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Game
{
	/// <summary>
	/// Manager class for daily login rewards.
	/// Owns all DailyLoginRewards definitions in the game.
	/// </summary>
	[Component("Meta/DailyLoginReward", false)]
	public class DailyLoginRewardComponent : Component, IFastAccess
	{
		/// <summary>
		/// These are public fields, so any caller can overwrite them. They stay null until
		/// something assigns them.
		/// </summary>
		public string RETURNING_USER_ID;
		public string NEW_USER_ID;

		/// <summary>
		/// This map belongs to each component instance, unlike the static fast-access map below.
		/// </summary>
		Dictionary<string, Calendar> calendarDefinitions;

		DatabaseLoader dailyLoginRewardDatabaseLoader;

		/// <summary>
		/// Static, so every instance of this component type shares one map.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		//--------------------------------------------------
		//--------------------------------------------------
		//------Internal Classes-----------------------------
		//--------------------------------------------------
		//--------------------------------------------------

		public class CalendarReward
		{
			/// <summary>
			/// The properties here are write-only: outside code can supply values, but only code
			/// inside this class can read them back.
			/// </summary>
			public string TitleID
			{
				get
				{
					return titleID;
				}
				set
				{
					titleID = value;
				}
			}

			public string SubtitleID
			{
				get
				{
					return subtitleID;
				}
				set
				{
					subtitleID = value;
				}
			}

			public string MessageID
			{
				get
				{
					return messageID;
				}
				set
				{
					messageID = value;
				}
			}

			public List<LevelRewardData> RewardList
			{
				get
				{
					return rewardList;
				}
				set
				{
					rewardList = value;
				}
			}

			/// <summary>
			/// The group of days this reward belongs to; "0" marks the calendar's day-zero reward,
			/// given before its first day.
			/// </summary>
			public string group;

			/// <summary>
			/// The reward as the calendar's data gives it (template/data-set, RULING 9; PPC.2's SendReward reads them):
			/// its category, the hero performance id (HERO rewards), the reward type id and amount (REWARD rewards:
			/// value as listed, realValue as given), the special parameter and state type handed on to the reward notice,
			/// and the description shown with it (none: null).
			/// </summary>
			public RewardCategory category;
			public string performance;
			public string type;
			public int value;
			public int realValue;
			public string specialParam;
			public string stateType;
			public RewardDescription description;

			private string titleID;
			private string subtitleID;
			private string messageID;
			private List<LevelRewardData> rewardList;
		}

		public class Calendar
		{
			/// <summary>
			/// None is 0, which is also the value Type holds until it is set. Members are numbered
			/// by position, so inserting or reordering one changes the numbers of every member
			/// after it.
			/// </summary>
			public enum CalendarType
			{
				None,
				Weekly,
				Monthly,
				Event,
				ReturningUser,
				NewUser
			}

			public string CalendarID
			{
				get
				{
					return calendarID;
				}
				set
				{
					calendarID = value;
				}
			}

			public int Duration
			{
				get
				{
					return duration;
				}
				set
				{
					duration = value;
				}
			}

			public CalendarType Type
			{
				get
				{
					return type;
				}
				set
				{
					type = value;
				}
			}

			public List<CalendarReward> RewardInfoList
			{
				get
				{
					return rewardInfoList;
				}
				set
				{
					rewardInfoList = value;
				}
			}

			/// <summary>
			/// This list is stored apart from RewardInfoList, so setting one leaves the other
			/// unchanged.
			/// </summary>
			public List<CalendarReward> EndRewardInfoList
			{
				set
				{
					endRewardInfoList = value;
				}
			}

			public string TitleID
			{
				set
				{
					titleID = value;
				}
			}

			public string TabID
			{
				set
				{
					tabID = value;
				}
			}

			public string DescID
			{
				set
				{
					descID = value;
				}
			}

			/// <summary>
			/// The setter has no range check, so any int, including negative values, is stored as
			/// given.
			/// </summary>
			public int Priority
			{
				get
				{
					return priority;
				}
				set
				{
					priority = value;
				}
			}

			private string calendarID;
			private int duration;
			private CalendarType type;
			private List<CalendarReward> rewardInfoList;
			private List<CalendarReward> endRewardInfoList;
			private string titleID;
			private string tabID;
			private string descID;
			private int priority;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Init(PlayerProfileComponent profile, TimeLimitedCalendarEvent evt)
			{
			}
		}

		//--------------------------------------------------
		//--------------------------------------------------
		//------Component Overrides--------------------------
		//--------------------------------------------------
		//--------------------------------------------------
		/// <summary>
		/// The running daily login component, from its creation to its destruction.
		/// </summary>
		public static DailyLoginRewardComponent I { get; private set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			I = this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
			if (I == this)
				I = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddCalendarDefinition(PlayerProfileComponent profile, TimeLimitedCalendarEvent evt)
		{
		}

		/// <summary>
		/// One reward of a player's calendar day and how far its claim went (a DailyLoginStatus).
		/// </summary>
		public class DailyDayReward
		{
			public LevelRewardData reward;
			public int day;
			public string claimState;
		}

		/// <summary>
		/// A calendar's login rewards as the CRM's table of its id lists them, a row a reward.
		/// </summary>
		public class CrmTable
		{
			public List<CalendarReward> loginRewards = new List<CalendarReward>();
		}

		/// <summary>
		/// The CRM's tables (its game parameters) by id, each read as a calendar's login rewards.
		/// </summary>
		public Dictionary<string, CrmTable> CrmTables
		{
			get
			{
				Dictionary<string, CrmTable> tables = new Dictionary<string, CrmTable>();
				CRMComponent crm = GameApplication.Instance.GameDefinition.GetComponent<CRMComponent>(true);
				foreach (KeyValuePair<string, Game.CrmTable> table in Game.CrmTable.AllFrom(crm?.CrmConfig?.RawGameParameters))
				{
					tables[table.Key] = new CrmTable();
					foreach (CrmRow row in table.Value.rows.Values)
						tables[table.Key].loginRewards.Add(table.Value.GetContent<CalendarReward>(row));
				}
				return tables;
			}
		}

		/// <summary>
		/// The loaded calendar definitions by calendar id.
		/// </summary>
		Dictionary<string, Calendar> CalendarDefinitions
		{
			get
			{
				if (calendarDefinitions == null)
					calendarDefinitions = new Dictionary<string, Calendar>();
				return calendarDefinitions;
			}
		}

		/// <summary>
		/// The id under which a profile's calendar is defined: its own id, or id_suffix for a variant.
		/// </summary>
		public static string CalendarId(string id, string suffix)
		{
			return string.IsNullOrEmpty(suffix) ? id : id + "_" + suffix;
		}

		/// <summary>
		/// The id of the calendar shown first (highest priority), null when none is defined.
		/// </summary>
		public string CalendarId()
		{
			Calendar first = null;
			foreach (Calendar calendar in CalendarDefinitions.Values)
			{
				if (first == null || calendar.Priority > first.Priority)
					first = calendar;
			}
			return first != null ? first.CalendarID : null;
		}

		/// <summary>
		/// The login reward (of the CRM's table) that the calendar gives on the given day: weekly calendars
		/// go by the day of the week (Monday first), monthly ones by the day of the month, the others (or
		/// with no definition) by the day of the year; startIndex skips a day-zero reward. Null when the
		/// calendar or the reward is missing.
		/// </summary>
		public CalendarReward GetSpecificCalendarReward(DateUtil.CalendarDay day, string calendarId, int startIndex)
		{
			CrmTable table;
			if (day == null || calendarId == null || !CrmTables.TryGetValue(calendarId, out table))
				return null;
			Calendar calendar;
			CalendarDefinitions.TryGetValue(calendarId, out calendar);
			int count = table.loginRewards.Count - startIndex;
			int length = calendar != null && calendar.Duration > 0 ? System.Math.Min(calendar.Duration, count) : count;
			if (length <= 0)
				return null;
			int dayIndex;
			switch (calendar != null ? calendar.Type : Calendar.CalendarType.None)
			{
				case Calendar.CalendarType.Weekly:
					dayIndex = ((int)day.Date.DayOfWeek + 6) % 7;
					break;
				case Calendar.CalendarType.Monthly:
					dayIndex = day.Date.Day - 1;
					break;
				default:
					dayIndex = day.Date.DayOfYear - 1;
					break;
			}
			return table.loginRewards[startIndex + dayIndex % length];
		}

		/// <summary>
		/// The rewards due on the given day of a calendar started on startDay (one per reward of the
		/// day's calendar reward, or the calendar reward itself when it lists none, waiting to be
		/// claimed); currentDay counts the days since the start within the cycle, totalCycles the
		/// cycles of the calendar's duration completed.
		/// </summary>
		public List<DailyDayReward> GetRewards_New(DateUtil.CalendarDay day, DateUtil.CalendarDay startDay, CalendarReward calendarReward, out int currentDay, out int totalCycles)
		{
			List<DailyDayReward> rewards = new List<DailyDayReward>();
			int days = (day != null && startDay != null) ? System.Math.Max(0, (day.Date - startDay.Date).Days) : 0;
			int duration = 0;
			foreach (Calendar calendar in CalendarDefinitions.Values)
			{
				if (calendar.RewardInfoList != null && calendar.RewardInfoList.Contains(calendarReward))
				{
					duration = calendar.Duration;
					break;
				}
			}
			currentDay = duration > 0 ? days % duration : days;
			totalCycles = duration > 0 ? days / duration : 0;
			if (calendarReward != null && calendarReward.RewardList != null)
			{
				foreach (LevelRewardData reward in calendarReward.RewardList)
					rewards.Add(new DailyDayReward { reward = reward, day = currentDay, claimState = DailyLoginStatus.Waiting });
			}
			else if (calendarReward != null)
				rewards.Add(new DailyDayReward { day = currentDay, claimState = DailyLoginStatus.Waiting });
			return rewards;
		}

		//--------------------------------------------------
		//--------------------------------------------------
		//------Callbacks------------------------------------
		//--------------------------------------------------
		//--------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DailyLoginRewardDatabaseChanged(Ixtarex.Engine.Database database)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}

	/// <summary>
	/// The claim states of a calendar day's reward.
	/// </summary>
	public static class DailyLoginStatus
	{
		public const string Waiting = "WAITING";
		public const string Claimed = "CLAIMED";
	}

	/// <summary>
	/// What a calendar reward gives: a hero, a reward of a type and amount, or a limited-time hero summoning.
	/// </summary>
	public enum RewardCategory
	{
		HERO,
		REWARD,
		HERO_LIMITED_TIME,
	}

	/// <summary>
	/// The description shown with a calendar reward: target is what it describes (a HeroDescription for a hero).
	/// A null description reads as false, so `if (reward.description)` asks whether there is one.
	/// </summary>
	public class RewardDescription
	{
		public object target;

		public static implicit operator bool(RewardDescription description)
		{
			return description != null && description.target != null;
		}
	}

	/// <summary>
	/// A hero as the target of a reward's description (the reward notice hands it on; no member is read yet).
	/// </summary>
	public class HeroDescription
	{
	}
}
