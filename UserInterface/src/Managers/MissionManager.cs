using System.Collections.Generic;
using Game;

namespace UserInterface.Managers
{
    /// <summary>
    /// The player's missions as the menus follow them: for a level type, scenario, mission and
    /// difficulty, what the profile holds of it (unlocked, completed, its stars) and what the menus
    /// have shown of it (the difficulty and loot table exposed, the unlocked mission last attempted).
    /// </summary>
    public class MissionManager
    {
        private static MissionManager instance;

        public static MissionManager Instance
        {
            get { return instance ?? (instance = new MissionManager()); }
        }

        private readonly Dictionary<string, Info> infos = new Dictionary<string, Info>();

        /// <summary>
        /// What the player holds of a level type, scenario or mission, and what the menus showed of it.
        /// </summary>
        public class Info
        {
            internal AllScenarios.Scenario Scenario;
            internal AllScenarios.Scenario.MissionData Mission;

            /// <summary>
            /// The index (from 1) of the unlocked mission the player last attempted.
            /// </summary>
            public int LastUnlockedMissionIndexAttempted { get; set; }

            /// <summary>
            /// The index (from 1) of the scenario's last mission (0 without a scenario).
            /// </summary>
            public int LastMissionIndex
            {
                get { return Scenario?.Missions.Count ?? 0; }
            }

            /// <summary>
            /// Up to which mission (its index from 1) the loot tables have been shown.
            /// </summary>
            public int LootTableExposed { get; set; }

            /// <summary>
            /// The hardest difficulty the menus have shown.
            /// </summary>
            public Difficulty DifficultyExposed { get; private set; }

            public void SetDifficultyExposed(Difficulty difficulty)
            {
                DifficultyExposed = difficulty;
            }

            /// <summary>
            /// A mission as the profile holds it; without one, its scenario (held: unlocked).
            /// </summary>
            public bool IsUnlocked()
            {
                return Mission != null ? Mission.MissionIsUnlocked : Scenario != null;
            }

            public bool IsCompleted()
            {
                return Mission != null ? Mission.StarsCount > 0 : Scenario != null && Scenario.Completed;
            }

            /// <summary>
            /// The stars won.
            /// </summary>
            public int Evaluation
            {
                get { return Mission != null ? Mission.StarsCount : Scenario?.CurrentStarCount ?? 0; }
            }
        }

        /// <summary>
        /// The info of that level type, scenario and mission (null: the level type's or the
        /// scenario's own) at that difficulty, with what the profile holds of it now.
        /// </summary>
        public Info GetInfo(LevelType levelType, string scenarioId, string missionId, Difficulty difficulty, object key = null)
        {
            string id = levelType + "/" + scenarioId + "/" + missionId + "/" + difficulty + "/" + key;
            Info info;
            if (!infos.TryGetValue(id, out info))
                infos[id] = info = new Info();
            AllScenarios scenarios = RootManager.Instance?.Profile?.GetScenarios(levelType);
            info.Scenario = scenarioId == null ? null : scenarios?.Get(scenarioId);
            info.Mission = missionId == null ? null : info.Scenario?.Missions.Find(mission => mission.MissionID == missionId);
            return info;
        }

        /// <summary>
        /// The level type's tournament opens: its first mission is the one to attempt.
        /// </summary>
        public void UnlockTournament(LevelType? levelType)
        {
            GetInfo(levelType.GetValueOrDefault(), null, null, Difficulty.None).LastUnlockedMissionIndexAttempted = 1;
        }

        /// <summary>
        /// A level type's current scenario: the first of the profile's not completed, else its last.
        /// </summary>
        private AllScenarios.Scenario CurrentOf(LevelType levelType)
        {
            List<AllScenarios.Scenario> scenarios = RootManager.Instance?.Profile?.GetScenarios(levelType)?.Scenarios;
            if (scenarios == null || scenarios.Count == 0)
                return null;
            return scenarios.Find(scenario => !scenario.Completed) ?? scenarios[scenarios.Count - 1];
        }

        /// <summary>
        /// The daily dungeon the player can run today.
        /// </summary>
        public AllScenarios.Scenario CurrentDailyDungeon
        {
            get { return CurrentOf(LevelType.DUNGEON); }
        }

        /// <summary>
        /// The month's tower, as the level it is.
        /// </summary>
        public LevelDescriptor CurrentTower
        {
            get
            {
                AllScenarios.Scenario tower = CurrentOf(LevelType.TOWER);
                return new LevelDescriptor { LevelType = LevelType.TOWER, Scenario = tower?.Name, Difficulty = Difficulty.None };
            }
        }

        /// <summary>
        /// How many missions of that level type have a loot table the menus have not shown yet.
        /// </summary>
        public int CountUnexposed(LevelType levelType)
        {
            int count = 0;
            foreach (AllScenarios.Scenario scenario in RootManager.Instance?.Profile?.GetScenarios(levelType)?.Scenarios ?? new List<AllScenarios.Scenario>())
            {
                Info info = GetInfo(levelType, scenario.Name, null, Difficulty.None);
                count += System.Math.Max(0, info.LastMissionIndex - info.LootTableExposed);
            }
            return count;
        }
    }

    /// <summary>
    /// The kinds of the hub's notification counters.
    /// </summary>
    public enum NotificationType
    {
        DUNGEON,
        /// <summary>
        /// The inbox's unread mails, and the hub's base menu (all counters together).
        /// </summary>
        UNREAD_MAIL,
        BASE
    }

    /// <summary>
    /// The hub's notification counters: how many things of a kind the player has not seen yet.
    /// </summary>
    public class NotificationsManager
    {
        private static NotificationsManager instance;

        public static NotificationsManager Instance
        {
            get { return instance ?? (instance = new NotificationsManager()); }
        }

        private readonly Dictionary<NotificationType, int> counters = new Dictionary<NotificationType, int>();

        /// <summary>
        /// The counter of that kind now.
        /// </summary>
        public int GetCounter(NotificationType type)
        {
            int count;
            return counters.TryGetValue(type, out count) ? count : 0;
        }

        /// <summary>
        /// The counter of that kind is counted again (the dungeons' loot tables not shown yet); the
        /// callback hears it.
        /// </summary>
        public void SyncNotificationCounter(NotificationType type, System.Action<int> callback)
        {
            counters[type] = MissionManager.Instance.CountUnexposed(LevelType.DUNGEON);
            callback?.Invoke(counters[type]);
        }

        /// <summary>
        /// The counter of that kind is counted again after a thing of it changed (its id; "ALL" for
        /// every one): the inbox's unread mails. The callback hears the count.
        /// </summary>
        public void SyncNotificationCounter(NotificationType type, string id, System.Action<int> callback = null)
        {
            int count = 0;
            foreach (InboxMessage.Category category in (InboxMessage.Category[])System.Enum.GetValues(typeof(InboxMessage.Category)))
            {
                List<InboxMessage> messages = InboxComponent.Instance?.GetCategory(category);
                count += messages == null ? 0 : messages.FindAll(message => !message.IsRead).Count;
            }
            counters[type] = count;
            callback?.Invoke(count);
        }

        /// <summary>
        /// The count a category of counters shows: BASE, the hub's base menu, all of them together;
        /// another kind, its own counter.
        /// </summary>
        public int GetNotificationCategory(NotificationType category)
        {
            if (category != NotificationType.BASE)
                return GetCounter(category);
            int count = 0;
            foreach (KeyValuePair<NotificationType, int> counter in counters)
                count += counter.Key == NotificationType.BASE ? 0 : counter.Value;
            return count;
        }
    }
}
