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
				set
				{
					titleID = value;
				}
			}

			public string SubtitleID
			{
				set
				{
					subtitleID = value;
				}
			}

			public string MessageID
			{
				set
				{
					messageID = value;
				}
			}

			public List<LevelRewardData> RewardList
			{
				set
				{
					rewardList = value;
				}
			}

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
				set
				{
					calendarID = value;
				}
			}

			public int Duration
			{
				set
				{
					duration = value;
				}
			}

			public CalendarType Type
			{
				set
				{
					type = value;
				}
			}

			public List<CalendarReward> RewardInfoList
			{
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
}
