using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Engine.UI.Flash; 
using Ixtarex.Engine.UI.Flash.Geom;
using System.Linq;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.RewardAnimation;
using Ixtarex.Engine;

namespace UserInterface.Bridges.Quest
{
	public partial class QuestBridge : Bridge
	{
		/// <summary>
		/// The bridge the UI root registered for this type.
		/// </summary>
		public static QuestBridge Instance { get { return UserInterface.Managers.RootManager.Instance?.BridgesByType.GetValueOrDefault(typeof(QuestBridge)) as QuestBridge; } }

		//----------------------------Event delegates---------------------------

		public delegate void QuestEventHandler(object sender, QuestEventArgs args);

		public event QuestEventHandler OnQuestEvent;

		QuestEventHandler _questProgressEventHandler;

		/// <summary>
		/// The one handler a menu listens to the quests' progress with; null stops it.
		/// </summary>
		public QuestEventHandler QuestProgressEventHandler
		{
			set
			{
				if (_questProgressEventHandler != null) OnQuestEvent -= _questProgressEventHandler;
				_questProgressEventHandler = value;
				if (value != null) OnQuestEvent += value;
			}
		}

		//--------------------------- VARIABLES ---------------------------------

		private AchievementComponent _questComponent;

		/// <summary>
		/// The player profile's bridge, as the root registered it.
		/// </summary>
		PlayerProfileBridge _profileBridge { get { return Root.BridgesByType.GetValueOrDefault(typeof(PlayerProfileBridge)) as PlayerProfileBridge; } }


		// Raw datas (no meaning for UI gadgets, all the values are from 'developer')

		List<AchievementData> _dailyRawData = new List<AchievementData>();
		List<AchievementData> _achievementRawData = new List<AchievementData>();
		List<AchievementData> _recruitmentRawData = new List<AchievementData>();
		List<AchievementData> _goalRawData = new List<AchievementData>();
		List<AchievementData> _eventBingoRawData = new List<AchievementData>();

		/// <summary>
		/// Each setter fills its list, counts down _initCount and re-checks. The bridge is ready
		/// once the count reaches zero.
		/// </summary>
		List<AchievementData> rawDailyDataList {set{ fullFilDataList(value, _dailyRawData);_initCount --; checkInitingStatus();}}
		List<AchievementData> rawAchievementDataList {set{fullFilDataList(value, _achievementRawData);_initCount --; checkInitingStatus();}}
		List<AchievementData> rawRecruitmentDataList {set{fullFilDataList(value, _recruitmentRawData);_initCount --; checkInitingStatus();}}
		List<AchievementData> rawGoalDataList {set{fullFilDataList(value, _goalRawData); _initCount --; checkInitingStatus(); }}

		/// <summary>
		/// This setter does not change _initCount. It only re-runs the check.
		/// </summary>
		List<AchievementData> rawEventBingoDataList {set{fullFilDataList(value, _eventBingoRawData); checkInitingStatus(); }}

		System.Action rawDatInitCallback;

		/// <summary>
		/// The raw lists still awaited before the bridge is ready: daily, achievement, recruitment
		/// and goal.
		/// </summary>
		int _initCount = 4;

		QuestVO _theCompleteAllItem;

		// Quest Data View Entry points.
		List<List<QuestVO>> _questItems;
		/// <summary>
		/// Parse clears and refills whatever list was set here, so the holder of that list sees the
		/// new content.
		/// </summary>
		public List<List<QuestVO>> QuestItems{set{_questItems = value;}}

		QuestType[] BossTypes = new QuestType[]{QuestType.KillBosses, QuestType.DeathallyBosses};
		QuestType[] ChampionTypes = new QuestType[]{QuestType.UnlockChamps, QuestType.UpgradeChamp,
			QuestType.XPChamp, QuestType.XPCard, QuestType.UnlockCards, QuestType.RankUp, QuestType.UpgradeCard};

		QuestType[] EnergyTypes = new QuestType[]{QuestType.TrainingQuests, QuestType.CoinQuest,
			QuestType.EventLogin, QuestType.BuyGenericPacks};

		QuestType[] GearTypes = new QuestType[]{QuestType.UpgradeGear, QuestType.StarGear};

		QuestType[] PvpTypes = new QuestType[]{QuestType.BattlePVP};


		/// <summary>
		/// Any setter that runs while the count is at zero re-parses and calls the init callback
		/// again.
		/// </summary>
		public bool IsInit {
			get {
				return _initCount == 0;
			}
		}

		/// <summary>
		/// The bridge reads the quests from the game's achievements.
		/// </summary>
		public QuestBridge()
		{
			_questComponent = AchievementComponent.Instance;
		}

		/// <summary>
		/// Destroys this instance.
		/// </summary>
		public override void Destroy ()
		{
		}

		void ProfileInitializedHandler (object sender, AchievementComponent.AchievementEventArgs e)
		{

		}

		/// <summary>
		/// Parses the raw data.
		/// </summary>
		public void ParseRawData()
		{
			Parse();
		}

		//------------------------ PRIVATE FUNCTIONS ------------------------------------

		/// <summary>
		/// Fills the bridge's raw list with the data received, in place of what it held.
		/// </summary>
		void fullFilDataList(List<AchievementData> data, List<AchievementData> rawList)
		{
			rawList.Clear();
			rawList.AddRange(data);
		}

		/// <summary>
		/// Parses the raw data.
		/// </summary>
		void Parse()
		{
			//Build story and bosses
			List<AchievementData> verifiedAchievements = new List<AchievementData>(_achievementRawData);
			// Story and boss quests are drawn from these four lists only. Event bingo data feeds
			// the event lists further down.
			verifiedAchievements.AddRange(_goalRawData);
			verifiedAchievements.AddRange(_dailyRawData);
			verifiedAchievements.AddRange(_recruitmentRawData);

			List<QuestVO> storyQuest = (from raw in verifiedAchievements where raw.Goal.Type == AchievementType.Mission select new QuestVO(raw)).ToList();
			List<QuestVO> bossesQuest = (from raw in verifiedAchievements where raw.Goal.Type == AchievementType.Boss select new QuestVO(raw)).ToList();

			//Livequest part
			//Build event qeusts
			List<List<QuestVO>> eventsQuests = new List<List<QuestVO>>();

			// One list per bingo entry, copied so each event list is separate from its source.
			for(int i = 0; i < _eventBingoRawData.Count;i++)
			{
				List<QuestVO> eventQuest = new List<QuestVO>();

				foreach(QuestVO raw  in _eventBingoRawData[i].QuestList)
				{
					eventQuest.Add(raw);
				}
				eventsQuests.Add(eventQuest);
			}

			// Requires a goal with this id. If none exists the query result is empty and indexing
			// [0] throws.
			_theCompleteAllItem = (from vo  in _goalRawData where vo.Id == "Achievement_Event_BingoAll_TaskCompleted" select new QuestVO(vo)).ToList()[0];

			if(_questItems == null) _questItems = new List<List<QuestVO>>();
			_questItems.Clear();

			// Fixed layout: index 0 is story, 1 is bosses, and 2 onwards one list per event.
			// CheckLevelUp relies on index 0.
			_questItems.Add(storyQuest);
			_questItems.Add(bossesQuest);
			_questItems.AddRange(eventsQuests);

		}

		/// <summary>
		/// Inits the raw data.
		/// </summary>
		public void InitRawData(System.Action callback)
		{
			rawDatInitCallback = callback;
			// All five requests must answer before the callback runs, because the callback is
			// called only from checkInitingStatus.
			_questComponent.GetAchievementData(data => rawDailyDataList = data, AchievementType.Daily, true);
			_questComponent.GetAchievementData(data => rawAchievementDataList = data, AchievementType.Mission);
			_questComponent.GetAchievementData(data => rawRecruitmentDataList = data, AchievementType.RecruitmentMission);
			_questComponent.GetAchievementData(data => rawGoalDataList = data, AchievementType.Goal);
			_questComponent.GetAchievementData(data => rawEventBingoDataList = data, AchievementType.EventBingo);

		}

		/// <summary>
		/// Dispatches the event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="type">Type.</param>
		public void DispatchEvent(object sender, QuestEventType type)
		{
			if(OnQuestEvent != null)
			{
				OnQuestEvent(sender, new QuestEventArgs(type) );
				
			}
		}

		/// <summary>
		/// Tells the quest listeners the mission of that id is complete.
		/// </summary>
		public void MissionComplete(int missionId)
		{
			DispatchEvent(missionId, QuestEventType.MissionComplete);
		}

		/// <summary>
		/// Tells the quest listeners the reward of the mission of that id is collected.
		/// </summary>
		public void MissionRewardComplete(int missionId)
		{
			DispatchEvent(missionId, QuestEventType.MissionRewardComplete);
		}

		/// <summary>
		/// Claims the reward.
		/// </summary>
		/// <param name="itemVo">Item vo.</param>
		/// <param name="callback">Callback.</param>
		public void ClaimReward(QuestVO itemVo, Action<UserInterfaceRequestResponse> callback = null)
		{
			// _profileBridge is not used here but still gates the claim. If any of the three is
			// null, nothing happens and the callback is never called.
			if(_profileBridge != null && itemVo != null && _questComponent != null)
			{
				_questComponent.ClaimAchievement(itemVo.AchievementType, itemVo.Id, callback);

			}
		}

		/// <summary>
		/// Missions the redirection.
		/// </summary>
		/// <param name="itemVO">Item V.</param>
		/// <param name="popsCurrentMenu">If set to <c>true</c> pops current menu.</param>
		public void MissionRedirection(QuestVO itemVO, bool popsCurrentMenu = true)
		{
			string redirectMenu = string.Empty;
			string redirectHomeName = "UserInterface.Menus.Main.Main";

			object param = null;

			// Cases that set an empty string still call GoToMenu with that empty name. Only
			// actions not listed fall back to HomeScreen.
			switch(itemVO.Action)
			{
			case QuestActionType.Daily_SummonOneAdvanced:
				redirectMenu = Constants.UIMENU_RECRUITMENT;
				break;


			case QuestActionType.Daily_FightEnemyTurret:
				break;

			case QuestActionType.Daily_battle:
				redirectMenu = Constants.UIMENU_GAMEMODE_SELECTION;
				// Param must convert to an int. Convert.ToInt32 gives 0 for null and throws on
				// non-numeric text.
				param = Convert.ToInt32(itemVO.Param);
				break;

			case QuestActionType.Pvp_battle:
				redirectMenu = Constants.UIMENU_GAMEMODE_SELECTION;
				break;
				
			case QuestActionType.Daily_visitFriend:
				redirectMenu = Constants.UIMENU_FRIENDS;
				break;
				
			case QuestActionType.Daily_shareFacebook:
				redirectMenu = Constants.UIMENU_SETTINGS;
				break;
			case QuestActionType.Daily_specialMission:
				redirectMenu = Constants.UIMENU_SKILLTASK;
				break;
				
			case QuestActionType.Daily_championLevelUp:
			case QuestActionType.Daily_cardLevelUp:
			case QuestActionType.Daily_rankUp:
				redirectMenu = Constants.UIMENU_CHAMPION_SELECTION;

				CardProfile.CardTabVO vo = new CardProfile.CardTabVO();
				vo.Dict = new Dictionary<string, object>();
				vo.Dict[CardProfile.CardTabVO.KEY_CHAMPION_ID] = itemVO.Param;
				vo.Dict[CardProfile.CardTabVO.KEY_LEVEL_UPDATED] = true;

				// The tab depends on the action: card level-up opens CARDS, rank-up opens INFO,
				// and champion level-up opens LEVEL.
				if(itemVO.Action == QuestActionType.Daily_cardLevelUp)
				{
					vo.Dict[CardProfile.CardTabVO.KEY_TARGET_TAB] = "CARDS";
				}
				else if(itemVO.Action == QuestActionType.Daily_rankUp)
				{
					vo.Dict[CardProfile.CardTabVO.KEY_TARGET_TAB] = "INFO";
				}
				else 
				{
					vo.Dict[CardProfile.CardTabVO.KEY_TARGET_TAB] = "LEVEL";
				}



				param = vo;
				break;
				
			// Both summon actions keep string.Empty and a null param.
			case QuestActionType.Daily_rareSummon:
			case QuestActionType.Daily_epicSummon:
				
				break;


			

			case QuestActionType.Pvp_collectionScore:
				redirectMenu = "";
				break;

			case QuestActionType.Pvp_battleWon:
				redirectMenu = "";
				break;
			case QuestActionType.Pvp_damageLakunza:
				redirectMenu = "";
				break;

			case QuestActionType.Pvp_kill:
				redirectMenu = "";
				break;

			case QuestActionType.Pvp_specialAttack:
				redirectMenu = "";
				break;
				
			case QuestActionType.Daily_useUltimate:
			case QuestActionType.Daily_fightGear:
				redirectMenu = "";
				break;

				//==========================================================================

			case QuestActionType.Achievement_DailyQuest:
				redirectMenu = Constants.UIMENU_DAILY_QUEST;
				break;




			case QuestActionType.Achievement_ChampionsLvl:
				redirectMenu = Constants.UIMENU_CHAMPION_CHAMPIONTAB;

				param = itemVO.Param;
				
				break;

			case QuestActionType.Achievement_ChampionAscend:
				redirectMenu = Constants.UIMENU_CHAMPION_CHAMPIONTAB;
				
				param = itemVO.Param;
				
				break;

			case QuestActionType.Achievement_ChampionsCount:
				redirectMenu = Constants.UIMENU_CHAMPION_CHAMPIONTAB;
				break;

			case QuestActionType.Achievement_GetChampion:
				redirectMenu = Constants.UIMENU_COLLECTION;
				// true selects the champions view of the collection.
				param = true; // champions
				break;

			case QuestActionType.Achievement_CardUpgrade:
				redirectMenu = Constants.UIMENU_CHAMPION_CHAMPIONTAB;
				break;
				
			case QuestActionType.Achievement_ChampionsSkill:
				redirectMenu = Constants.UIMENU_CHAMPION_CHAMPIONTAB;
				break;


			case QuestActionType.Recruitment_AdvancedSummon:
				redirectMenu = Constants.UIMENU_RECRUITMENT;
				break;


			case QuestActionType.Elite_win:
				redirectMenu = Constants.UIMENU_GAMEMODEHUB;
				break;


			case QuestActionType.Pvp_win:
				redirectMenu = Constants.UIMENU_PVP_BRAWL;
				break;

			case QuestActionType.Pvp_kills:
				redirectMenu = Constants.UIMENU_COLOSSEUM;
				break;

			case QuestActionType.Pvp_achievementCenterPoints:
				redirectMenu = Constants.UIMENU_COLOSSEUM;
				break;
			default:
				redirectMenu = redirectHomeName;
				break;
			}





			GoToMenu(popsCurrentMenu, redirectMenu, param);
		}

		/// <summary>
		/// Opens the menu of that type name on the menu stack, in place of the current one when asked;
		/// a name no menu has (an empty one) opens nothing.
		/// </summary>
		void GoToMenu(bool popsCurrentMenu, string menuName, object param)
		{
			Type menuType = Type.GetType(menuName);
			if(menuType == null) return;
			if(popsCurrentMenu) Root.MenuStack.Switch(menuType, param); else Root.MenuStack.Push(menuType, param);
		}

		/// <summary>
		/// Order matters. Parse must fill _questItems before CheckLevelUp reads index 0, and the
		/// caller's callback runs only after the completed status is set.
		/// </summary>
		void checkInitingStatus()
		{
			if(IsInit == false)
			{
				return;
			}

			// Parse to get display data
			Parse();

			// Checkout level up.
			CheckLevelUp();

			//check completed achievement
			SetCompletedStatus();

			// Run callback
			if(rawDatInitCallback != null)
			{
				rawDatInitCallback();
			}

			// The listener is registered after the callback, so the callback runs first.
			SetRewardAnimationCompleteListener(RewardAnimationComplete);
		}

		/// <summary>
		/// The complete-all item is completed once every event quest is.
		/// </summary>
		void SetCompletedStatus()
		{
			_theCompleteAllItem.IsCompleted = _questItems.Skip(2).All(quests => quests.All(quest => quest.IsCompleted));
		}

		/// <summary>
		/// Listens to the reward animations' end (once, however often the bridge is re-inited).
		/// </summary>
		void SetRewardAnimationCompleteListener(Action<object> listener)
		{
			RewardAnimationBridge bridge = Root.BridgesByType.GetValueOrDefault(typeof(RewardAnimationBridge)) as RewardAnimationBridge;
			if (bridge != null)
			{
				bridge.AnimationComplete -= listener;
				bridge.AnimationComplete += listener;
			}
		}

		/// <summary>
		/// Plays the reward animation.
		/// </summary>
		/// <param name="rewardVO">Reward vo.</param>
		/// <param name="Position">Position.</param>
		public void PlayRewardAnimation(RewardVO rewardVO, Rectangle Position)
		{
			{
				RewardAnimationVO vo = new RewardAnimationVO();
				vo.Reward = rewardVO;
				vo.From = Position;

				// If no reward animation bridge is registered, the VO is built and then dropped.
				RewardAnimationBridge bridge = Root.BridgesByType.GetValueOrDefault(typeof(RewardAnimationBridge)) as RewardAnimationBridge;
				if (bridge != null)
				{
					bridge.AddAnimation(vo);
				}
			}
		}

		/// <summary>
		/// Rewards the animation complete.
		/// </summary>
		/// <param name="param">Parameter.</param>
		void RewardAnimationComplete(object param)
		{
			// Set on every completed reward animation, not just the first.
		}

		/// <summary>
		/// Checks the level up.
		/// </summary>
		public void CheckLevelUp()
		{
			// Find one item in all story achivements which is not finished

			foreach(QuestVO vo in _questItems[0])
			{
				if(vo.IsFinished == false)
				{
					// Uses the EXP of the first unfinished story quest in list order. If all are
					// finished, or the list is empty, the overload with no arguments is called.
					_profileBridge.CheckLevelUp(vo.EXP); return;
				}
			}

			_profileBridge.CheckLevelUp();
		}

		//================== DEBUG ==================

		/// <summary>
		/// Debugs the claim all request.
		/// </summary>
		/// <param name="type">Type.</param>
		public void DebugClaimAllRequest(AchievementType type)
		{
			PlayerProfileComponent.DebugClaimAllAchievement (type);
		}

		public void DebugResetAllRequest(AchievementType type)
		{
			PlayerProfileComponent.DebugResetAllAchievement (type);
		}

	}
}
