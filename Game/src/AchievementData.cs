using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game;

/// <summary>
/// Definition of one claimable task. Runtime progress comes from AchievementState, and
/// IHasId&lt;string&gt; lets it be looked up by Id.
/// </summary>
public class AchievementData : AchievementState, IHasId<string>
{
	private string id;

	private string stringIdTitle;

	private string stringIdDesc;

	private string overrideIcon;

	private int overrideCount;

	private AchievementMatcher matcher;

	private List<LevelRewardData> rewards;

	private int chapter;

	private string menuRedirection;

	private string nextTaskId;

	private string[] _tutoVersionTokens;

	private string _exclusiveTutoVersion;

	private string trackingName;

	private bool isNew;

	/// <summary>
	/// Nullable so that a value never set stays distinct from an explicit false.
	/// </summary>
	private bool? isOptional;

	private bool isRecruitment;

	/// <summary>
	/// As with isOptional, null here means unset rather than false.
	/// </summary>
	private bool? isHidden;

	/// <summary>
	/// Another AchievementData this task points back to; internal, so only this assembly can read
	/// or change it.
	/// </summary>
	private AchievementData rootTask;

	/// <summary>
	/// Id, the title and description string ids, icon, count, redirection, next task and tracking
	/// name have private setters, so outside code can only read them.
	/// </summary>
	public string Id
	{
		get
		{
			return id;
		}
		private set
		{
			id = value;
		}
	}

	public string StringIdTitle
	{
		get
		{
			return stringIdTitle;
		}
		private set
		{
			stringIdTitle = value;
		}
	}

	public string StringIdDesc
	{
		get
		{
			return stringIdDesc;
		}
		private set
		{
			stringIdDesc = value;
		}
	}

	public string OverrideIcon
	{
		get
		{
			return overrideIcon;
		}
		private set
		{
			overrideIcon = value;
		}
	}

	public int OverrideCount
	{
		get
		{
			return overrideCount;
		}
		private set
		{
			overrideCount = value;
		}
	}

	public AchievementMatcher Matcher
	{
		get
		{
			return matcher;
		}
		set
		{
			matcher = value;
		}
	}

	public List<LevelRewardData> Rewards
	{
		get
		{
			return rewards;
		}
		set
		{
			rewards = value;
		}
	}

	public int Chapter
	{
		get
		{
			return chapter;
		}
		set
		{
			chapter = value;
		}
	}

	public string MenuRedirection
	{
		get
		{
			return menuRedirection;
		}
		private set
		{
			menuRedirection = value;
		}
	}

	public string NextTaskId
	{
		get
		{
			return nextTaskId;
		}
		private set
		{
			nextTaskId = value;
		}
	}

	public string ExclusiveTutoVersion
	{
		get
		{
			return _exclusiveTutoVersion;
		}
		set
		{
			_exclusiveTutoVersion = value;
		}
	}

	public string TrackingName
	{
		get
		{
			return trackingName;
		}
		private set
		{
			trackingName = value;
		}
	}

	public bool IsNew
	{
		get
		{
			return isNew;
		}
		set
		{
			isNew = value;
		}
	}

	public bool? IsOptional
	{
		get
		{
			return isOptional;
		}
		set
		{
			isOptional = value;
		}
	}

	public bool IsRecruitment
	{
		get
		{
			return isRecruitment;
		}
		set
		{
			isRecruitment = value;
		}
	}

	public bool? IsHidden
	{
		get
		{
			return isHidden;
		}
		set
		{
			isHidden = value;
		}
	}

	/// <summary>
	/// Recruit ids the achievement is offered to: an achievement with ids is kept only for a
	/// player whose own id is among them; null or empty offers it to everyone.
	/// </summary>
	public string[] RID { get; set; }

	internal AchievementData RootTask
	{
		get
		{
			return rootTask;
		}
		set
		{
			rootTask = value;
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public string GetId()
	{
		return id;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public virtual void Claim(PlayerProfileComponent player)
	{
		// The task's rewards go to the player.
		if (rewards != null)
		{
			foreach (LevelRewardData reward in rewards)
				reward.Give(player);
		}
	}

	/// <summary>
	/// What the task is a goal of: the list type it is registered under (set by its matcher), the
	/// task after it, and the time-limited event it belongs to (null outside an event).
	/// </summary>
	public class GoalInfo
	{
		private readonly AchievementData data;

		public GoalInfo(AchievementData data)
		{
			this.data = data;
		}

		public AchievementType Type { get; set; }

		public string NextAchievement
		{
			get
			{
				return data.NextTaskId;
			}
		}

		public string EventId { get; set; }
	}

	/// <summary>
	/// The tasks of an event bingo entry.
	/// </summary>
	public List<AchievementData> QuestList { get; } = new List<AchievementData>();

	private GoalInfo goal;

	public GoalInfo Goal
	{
		get
		{
			return goal ?? (goal = new GoalInfo(this));
		}
	}

	/// <summary>
	/// The task is completed: raises AchievementMatcher.AnyAchievementCompletedEvent from the
	/// profile that completed it.
	/// </summary>
	public void OnCraftComplete(AchievementMatcher.AchievementProgressionEventArgs args)
	{
		if (args.Profile != null)
			args.Profile.RaiseEvent(AchievementMatcher.AnyAchievementCompletedEvent, args);
	}
	/// <summary>
	/// The MOBA kind the id starts with (AchievementTypes), else the name of the list type it is
	/// registered under.
	/// </summary>
	public string GetAchievementType()
	{
		if (id != null && id.StartsWith(AchievementTypes.MOBA_WEEKLY))
			return AchievementTypes.MOBA_WEEKLY;
		if (id != null && id.StartsWith(AchievementTypes.MOBA_DIALY))
			return AchievementTypes.MOBA_DIALY;
		return Goal.Type.ToString();
	}

	/// <summary>
	/// The running player's state of this achievement, in the list that holds it; null when the
	/// player has none.
	/// </summary>
	private AchievementState PlayerState
	{
		get
		{
			AchievementComponent component = AchievementComponent.Instance;
			PlayerProfileComponent profile = PlayerProfileComponent.Instance;
			return component == null || profile == null ? null : profile.GetAchievementByType(this, component.GetListType(this));
		}
	}

	/// <summary>
	/// The player's state as a status: none or disabled is locked, completed is claimable.
	/// </summary>
	public Game.Tracking.AchievementStatus status
	{
		get
		{
			AchievementState state = PlayerState;
			if (state == null)
				return Game.Tracking.AchievementStatus.LOCKED;
			switch (state.state)
			{
				case State.Active: return Game.Tracking.AchievementStatus.ACTIVE;
				case State.Completed: return Game.Tracking.AchievementStatus.CLAIMABLE;
				case State.Claimed: return Game.Tracking.AchievementStatus.CLAIMED;
				default: return Game.Tracking.AchievementStatus.LOCKED;
			}
		}
	}

	/// <summary>
	/// The player's progress on it; -1 when the player has no state of it.
	/// </summary>
	public int progress
	{
		get
		{
			AchievementState state = PlayerState;
			return state == null ? -1 : (int)state.progression;
		}
	}

	/// <summary>
	/// One condition's progress: how much it asks and how far the player is.
	/// </summary>
	public class ConditionProgress
	{
		public int demand;
		public int progress;
	}

	/// <summary>
	/// Its one condition: the required amount, and the player's progress (0 without a state).
	/// </summary>
	public List<ConditionProgress> currentConditionsProgress
	{
		get
		{
			return new List<ConditionProgress> { new ConditionProgress { demand = (int)RequiredAmount, progress = System.Math.Max(progress, 0) } };
		}
	}

	/// <summary>
	/// What claiming it gives: its first reward (the anchor), that reward's amount, and how many
	/// rewards it gives.
	/// </summary>
	public class AchievementReward
	{
		public LevelRewardData anchor;
		public int count;
		public int quantity;
	}

	public AchievementReward reward
	{
		get
		{
			if (rewards == null || rewards.Count == 0)
				return null;
			return new AchievementReward { anchor = rewards[0], count = rewards[0].Amount, quantity = rewards.Count };
		}
	}

	/// <summary>
	/// What its count counts: 0 victories, else matches.
	/// </summary>
	public int matchType { get; set; }
}
