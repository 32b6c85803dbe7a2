/*
 * View object for one challenge. Its constructor takes the id from the achievement data and the
 * completed and active flags from the player's profile state. The caller sets its chapter and its
 * place in the chapter. ChallengeBridge's Parse builds one item per achievement this way, and
 * IsLocked is derived from the two state flags.
 */
using Game;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Bridges.Challenge.VO
{
	public class ChallengeItemVO : VariableObject
	{
		private string _id;
		private int _chapterId;
		private int _index;
		private RedirectionType _type;
		private bool _isCompleted;
		private bool _isClaimed;
		private bool _isSpecial;
		private bool _isReady;
		private bool _isNew;
		private bool _isInProgress;
		private uint _currentCount;
		private uint _goalCount;
		private string _titleStrId;
		private string _representIcon;
		private int _representRewardAmount;
		private string _descriptionStrId;
		private AchievementData _rawData;
		private List<RewardVO> _rewards;

		public string Id { get { return _id; } set { _id = value; } }
		/// <summary>
		/// Set by ChallengeBridge's Parse as the challenge's position divided by 8; for example,
		/// the tenth challenge (position 9) falls in chapter 1.
		/// </summary>
		public int ChapterId { get { return _chapterId; } set { _chapterId = value; } }
		/// <summary>
		/// Position modulo 8 within the chapter; position 9 gives index 1, so
		/// ChallengeBridge.ClaimReward(1, 1) reaches that challenge.
		/// </summary>
		public int Index { get { return _index; } set { _index = value; } }
		public RedirectionType Type { set { } }
		public bool IsCompleted { get { return _isCompleted; } set { _isCompleted = value; } }
		public bool IsClaimed { set { } }
		public bool IsSpecial { set { } }
		public bool IsReady { set { } }
		public bool IsNew { set { } }
		public bool IsInProgress { get { return _isInProgress; } set { _isInProgress = value; } }
		/// <summary>
		/// A challenge neither in progress nor completed is not reached yet.
		/// </summary>
		public bool IsLocked { get { return !_isInProgress && !_isCompleted; } }
		public uint CurrentCount { set { } }
		public uint GoalCount { set { } }
		public string TitleStrId { set { } }
		public string RepresentIcon { set { } }
		public int RepresentRewardAmount { set { } }
		public string DescriptionStrId { set { } }
		public AchievementData RawData { set { } }
		public List<RewardVO> Rewards { set { } }

		/// <summary>
		/// Leaves both state flags false, so IsLocked stays true until they are set.
		/// </summary>
		public ChallengeItemVO()
		{
		}

		public ChallengeItemVO(AchievementData rawData, InventoryBridge inventoryBridge)
		{
			Id = rawData.Id;
			// The player's state of the challenge: reached (in progress) or completed.
			AchievementState state = inventoryBridge.PlayerProfile.GetAchievementByType(rawData, AchievementType.Challenge);
			IsCompleted = state.Completed;
			IsInProgress = state.Active;
		}
	}
}
