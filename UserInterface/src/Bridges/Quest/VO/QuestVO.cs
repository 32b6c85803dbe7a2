using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Bridges.Quest.VO
{
	/// <summary>
	/// Holds one quest's state for display. Every property is write-only, so callers set values
	/// here but cannot read them back through this type.
	/// </summary>
	public class QuestVO : VariableObject
	{
		private AchievementData _rawData;
        private string _id;
        private QuestType _type;
        private bool _isTheDailyCompleteAll;
        private bool _isCompleted;
        private bool _isClaimed;
        private bool _isOptional;
        /// <summary>
        /// Progress and goal are unsigned, so neither can hold a negative value.
        /// </summary>
        private uint _currentCount;
        private uint _goalCount;
        private string _titleStrId;
        private string _descriptionStrId;
        /// <summary>
        /// The setter keeps the caller's list itself rather than a copy, so later changes the
        /// caller makes to that list show up here.
        /// </summary>
        private List<RewardVO> _rewards;
        private AchievementType _achievementType;

        public AchievementData RawData
        {
            set { _rawData = value; }
        }

        public QuestVO()
        {
        }

        public QuestVO(AchievementData rawData, InventoryBridge inventoryBridge)
        {
        }

        /// <summary>
        /// A quest read from the game's task: its id, the list it belongs to, its state and the action its redirection names.
        /// </summary>
        public QuestVO(AchievementData rawData)
        {
            _rawData = rawData;
            _id = rawData.Id;
            _achievementType = rawData.Goal.Type;
            _isCompleted = rawData.Completed;
            _isClaimed = rawData.Claimed;
            QuestActionType action;
            if (Enum.TryParse(rawData.MenuRedirection, out action))
                Action = action;
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public QuestType Type
        {
            set { _type = value; }
        }

        public bool IsTheDailyCompleteAll
        {
            set { _isTheDailyCompleteAll = value; }
        }

        public bool IsCompleted
        {
            get { return _isCompleted; }
            set { _isCompleted = value; }
        }

        public bool IsClaimed
        {
            set { _isClaimed = value; }
        }

        public bool IsOptional
        {
            set { _isOptional = value; }
        }

        public uint CurrentCount
        {
            get { return _currentCount; }
            set { _currentCount = value; }
        }

        public uint GoalCount
        {
            get { return _goalCount; }
            set { _goalCount = value; }
        }

        public string TitleStrId
        {
            set { _titleStrId = value; }
        }

        public string DescriptionStrId
        {
            set { _descriptionStrId = value; }
        }

        public List<RewardVO> Rewards
        {
            get { return _rewards; }
            set { _rewards = value; }
        }

        /// <summary>
        /// The quest's first reward; null when it has none.
        /// </summary>
        public RewardVO reward
        {
            get { return _rewards != null && _rewards.Count > 0 ? _rewards[0] : null; }
        }

        public AchievementType AchievementType
        {
            get { return _achievementType; }
            set { _achievementType = value; }
        }

        /// <summary>
        /// An event bingo entry's tasks are read as quests.
        /// </summary>
        public static explicit operator QuestVO(AchievementData rawData)
        {
            return new QuestVO(rawData);
        }

        /// <summary>
        /// What the quest asks the player to do; MissionRedirection opens the menu for it.
        /// </summary>
        public QuestActionType Action { get; set; }

        /// <summary>
        /// What the redirection passes to the menu it opens (a champion id, a mode...).
        /// </summary>
        public object Param { get; set; }

        /// <summary>
        /// The quest's reward has been claimed.
        /// </summary>
        public bool IsFinished
        {
            get { return _isClaimed; }
        }

        /// <summary>
        /// The player experience the quest's rewards give.
        /// </summary>
        public int EXP
        {
            get { return _rawData?.Rewards == null ? 0 : _rawData.Rewards.OfType<ResourceReward>().Where(r => r.Type == RewardType.RT_PLAYER_XP).Sum(r => r.Amount); }
        }

        /// <summary>
        /// The progress that completes the quest.
        /// </summary>
        public uint Target
        {
            get { return _goalCount; }
            set { _goalCount = value; }
        }

        /// <summary>
        /// The quest's title, description and go button's label as shown (localized), and what its
        /// go button leads to.
        /// </summary>
        public string Title { get; set; }
        public string Description { get; set; }
        public string ButtonLabel { get; set; }
        public string ButtonLink { get; set; }

        /// <summary>
        /// The entry that stands for the whole set (the daily complete-all).
        /// </summary>
        public bool IsMilestone
        {
            get { return _isTheDailyCompleteAll; }
        }

        /// <summary>
        /// The quest's reward has been collected (claimed).
        /// </summary>
        public bool IsMilestoneRewardCollected
        {
            get { return _isClaimed; }
        }

        public int Priority
        {
            set { }
        }
    }
}
