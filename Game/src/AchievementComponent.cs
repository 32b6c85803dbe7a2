/*
 * Loads the achievement definitions from the "data.achievement" database when the component is
 * created. It then waits for the player's profile to load before it filters the daily, weekly,
 * challenge, recruitment-mission and event-bingo lists for that player, creates missing progress
 * states and registers matchers. OnCreate must run first, because ProfileLoaded reads the lists
 * that OnCreate fills. ProfileLoaded in turn sets the profile that later claim, reset and star
 * calls use. Subscribers to AchievementInitializedEvent are held until loading ends and called
 * once, while later subscribers are called at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Collections;
using Ixtarex.Util;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Aspects;
using Ixtarex.DeltaDNA;

namespace Game
{
    public class AchievementComponent : Ixtarex.Engine.Component, IFastAccess
    {
        /// <summary>
        /// Null until ProfileLoaded runs OnInit; the claim, reset and star methods check for that
        /// before they use it.
        /// </summary>
        private PlayerProfileComponent playerProfile;

        /// <summary>
        /// Wraps the same field as playerProfile; OnInit writes through it.
        /// </summary>
        private PlayerProfileComponent Profile
        {
            get { return this.playerProfile; }
            set { this.playerProfile = value; }
        }

        /// <summary>
        /// Becomes true once ProfileLoaded has filtered the lists, and is written only through
        /// IsInit; the event's add accessor reads it to choose between queuing a handler and
        /// calling it at once.
        /// </summary>
        private Boolean isInit;

        /// <summary>
        /// Created in OnCreate and handed to the player's profile as its AchievementSection;
        /// Initialize checks its per-id state dictionaries and creates states only for ids missing
        /// from them.
        /// </summary>
        public AchievementProfile achievementProfile
        {
            get;
            private set;
        }

        public Boolean IsInit
        {
            set { this.isInit = value; }
        }

        /// <summary>
        /// Full definition lists, one per database table, filled in OnCreate and left whole; the
        /// current lists below hold the per-player subsets.
        /// </summary>
        private List<AchievementData> Achievements;
        private List<AchievementData> Dailies;
        private List<AchievementData> Weeklies;
        private List<AchievementData> Challenges;
        private List<AchievementData> RecruitmentsMissions;
        private List<AchievementData> Goals;
        private List<AchievementData> EventBingo;

        private List<RoadmapCharacters> RoadmapCharacters;

        /// <summary>
        /// Rows of the RecruiterRewards and RecruitRewards tables; the public getters hand out
        /// these lists themselves, so a caller that changes one changes the component's data.
        /// </summary>
        private List<LevelRewardData> recruiterRewards;
        private List<LevelRewardData> recruitRewards;

        public List<LevelRewardData> RecruiterRewards
        {
            get { return this.recruiterRewards; }
            private set { this.recruiterRewards = value; }  
        }

        public List<LevelRewardData> RecruitRewards
        {
            get { return this.recruitRewards; }
            private set { this.recruitRewards = value; }
        }

        /// <summary>
        /// Per-player subsets built by the Load methods in ProfileLoaded; null before then, and the
        /// recruitment-mission one stays null when the player has no RecruiterCredential.
        /// </summary>
        private List<AchievementData> currentChallengeList;
        private List<AchievementData> currentDailyList;
        private List<AchievementData> currentWeeklyList;
        private List<AchievementData> currentAchievementList;
        private List<AchievementData> currentRecruitmentMissionList;

        /// <summary>
        /// Write-only from outside; the Load methods assign through these setters and then read the
        /// backing fields.
        /// </summary>
        public List<AchievementData> CurrentChallengeList
        {
            set { this.currentChallengeList = value; }
        }

        public List<AchievementData> CurrentDailyList
        {
            set { this.currentDailyList = value; }
        }

        public List<AchievementData> CurrentWeeklyList
        {
            set { this.currentWeeklyList = value; }
        }

        public List<AchievementData> CurrentAchievementList
        {
            set { this.currentAchievementList = value; }
        }

        public List<AchievementData> CurrentRecruitmentMissionList
        {
            set { this.currentRecruitmentMissionList = value; }
        }

        private List<RoadmapTab> roadmaps;

        public List<RoadmapTab> Roadmaps
        {
            set { this.roadmaps = value; }
        }

        private List<MilestoneTab> milestones;

        public List<MilestoneTab> Milestones
        {
            set { this.milestones = value; }
        }

        private List<AchievementData> currentGoalList;

        //Goal
        public List<AchievementData> CurrentGoalList
        {
            set { this.currentGoalList = value; }
        }

        private List<AchievementData> currentEventBingoList;

        public List<AchievementData> CurrentEventBingoList
        {
            set { this.currentEventBingoList = value; }
        }

        /// <summary>
        /// Carries no data; a handler learns only that achievement loading has finished.
        /// </summary>
        public class AchievementEventArgs : EventArgs
        {

        }

        /// <summary>
        /// Handlers queued before initialization; ProfileLoaded clears this field before calling
        /// them, so each queued handler runs once.
        /// </summary>
        private EventHandler<AchievementEventArgs> achievementInitialized; 

        public event EventHandler<AchievementEventArgs> AchievementInitializedEvent
        {
            add
            {
                // Before ProfileLoaded finishes, a handler is queued; afterwards it is not stored
                // but called right away with a null sender, whereas queued handlers get this
                // component as sender.
                if(!this.isInit)
                {
                    this.achievementInitialized += value;
                }
                else
                {
                    this.achievementInitialized -= value;
                    value(null, new AchievementEventArgs());
                }
            }
            remove
            {
                this.achievementInitialized -= value;
            }
        }


        /// <summary>
        /// InitializeDB fills this loader, and OnCreate reads its Database to select the tables.
        /// </summary>
        private Game.Util.DatabaseLoader achievementsDatabaseLoader;

        /// <summary>
        /// Loads the achievement database into the loader and, after EnsureLoaded, copies its
        /// entries into RawData; OnCreate selects the tables from it next.
        /// </summary>
        private void InitializeDB()
        {
            this.achievementsDatabaseLoader = new Game.Util.DatabaseLoader();
            this.achievementsDatabaseLoader.Load("data.achievement", World);
            this.achievementsDatabaseLoader.EnsureLoaded();
            Database database = this.achievementsDatabaseLoader.Database;
            this.AchievementsTablesChanged(database);
            if(database != null)
            {
                this.achievementsDatabaseLoader.Dispose();
            }
        }

        /// <summary>
        /// Stores every entry of the database in the loader's RawData as a new list.
        /// </summary>
        private void AchievementsTablesChanged(Ixtarex.Engine.Database database)
        {
            this.achievementsDatabaseLoader.RawData = database.Entries().ToList();
        }

        protected override void OnCreate()
        {
            // Instance is set first so that the static members can reach this component from here
            // on.
            Instance = this;
            this.InitializeDB();
            this.achievementProfile = new AchievementProfile();
            this.Achievements = new List<AchievementData>();
            this.Dailies = new List<AchievementData>();
            this.Goals = new List<AchievementData>();
            this.Weeklies = new List<AchievementData>();
            this.Challenges = new List<AchievementData>();
            this.RecruitmentsMissions = new List<AchievementData>();
            this.EventBingo = new List<AchievementData>();

            this.RoadmapCharacters = new List<RoadmapCharacters>();
            this.RecruiterRewards = new List<LevelRewardData>();
            this.RecruitRewards = new List<LevelRewardData>();

            // Init DB
            Database db = this.achievementsDatabaseLoader.Database;
            // Each Select adds the rows of the named table to the given list, which is why every
            // list is created above before these calls.
            db.Select<AchievementData>(this.Achievements, "Achievements");
            db.Select<AchievementData>(this.Dailies, "Dailies");
            db.Select<AchievementData>(this.Goals, "Goals");
            db.Select<AchievementData>(this.Weeklies, "Weeklies");
            db.Select<AchievementData>(this.Challenges, "Challenges");
            db.Select<AchievementData>(this.RecruitmentsMissions, "RecruitmentMissions");
            db.Select<AchievementData>(this.EventBingo, "EventBingo");
            db.Select<RoadmapCharacters>(this.RoadmapCharacters, "RoadmapCharacters");
            db.Select<LevelRewardData>(this.RecruiterRewards, "RecruiterRewards");
            db.Select<LevelRewardData>(this.RecruitRewards, "RecruitRewards");

            this.achievementsDatabaseLoader.Dispose();
            // An id shared by several lists keeps the definition of the last list in this order,
            // because the indexer overwrites; for example, an id in both Dailies and EventBingo
            // maps to the EventBingo entry.
            foreach (List<AchievementData> definitions in new[] { this.Achievements, this.Dailies, this.Goals, this.Weeklies, this.Challenges, this.RecruitmentsMissions, this.EventBingo })
                foreach (AchievementData data in definitions)
                    this.achievementsMap[data.Id] = data;
            // Work on the profile is deferred to ProfileLoaded; OnDestroy removes this same
            // handler.
            GameObject.AddHandler(ProfileComponent.ProfileLoaded, ProfileLoaded);
        }

        /// <summary>
        /// The running achievement component, set from its creation to its destruction.
        /// </summary>
        public static AchievementComponent Instance { get; private set; }

        /// <summary>
        /// Every loaded achievement definition, of any list, by its id.
        /// </summary>
        public Dictionary<string, AchievementData> achievementsMap { get; } = new Dictionary<string, AchievementData>();

        /// <summary>
        /// Raised with each achievement that completes, whichever it is.
        /// </summary>
        public event AchievementMatcher.AchievementProgressionDelegate AchievementCompleted;

        internal void OnAchievementCompleted(PlayerProfileComponent profile, AchievementData data, AchievementType type)
        {
            // Raised only when there are subscribers, since invoking a null delegate would throw.
            if (AchievementCompleted != null)
                AchievementCompleted(profile, data, type);
        }

        /// <summary>
        /// The heroes of the player's current team.
        /// </summary>
        public static List<HeroDef> heroesInTeam
        {
            get
            {
                // Builds a new list on each read and skips empty slots and slots without a hero; a
                // missing profile, team or champion list gives an empty list, never null.
                LoadoutHeroCollection team = PlayerProfileComponent.Instance?.CurrentTeam;
                if (team == null || team.Champions == null)
                    return new List<HeroDef>();
                return team.Champions.Where(holder => holder != null && holder.Hero != null).Select(holder => holder.Hero).ToList();
            }
        }

        /// <summary>
        /// The leader of the player's current team (null when it has none).
        /// </summary>
        public static HeroDef TeamLeader
        {
            get
            {
                LoadoutHeroCollection team = PlayerProfileComponent.Instance?.CurrentTeam;
                // LeaderTraitIdx indexes Champions: with 3 champions, indexes 0 to 2 return that
                // slot's hero, while -1 or 3 return null instead of throwing.
                if (team == null || team.Champions == null || team.LeaderTraitIdx < 0 || team.LeaderTraitIdx >= team.Champions.Count)
                    return null;
                return team.Champions[team.LeaderTraitIdx]?.Hero;
            }
        }

        #region SEQUENCE_MGR OVERRIDE METHODS

        public override void OnStart()
        {

        }

        public override void OnStop()
        {

        }

        public override void OnUpdate()
        {
        }

        protected override void OnDestroy()
        {
            // Instance is cleared only when it still points here, so destroying an older component
            // does not wipe a newer one's reference.
            GameObject.RemoveHandler(ProfileComponent.ProfileLoaded, ProfileLoaded);
            if (Instance == this)
                Instance = null;
        }

    #endregion
        /// <summary>
        /// For debug purpose, do not call this function in runtime.
        /// </summary>
        [Debug("Achievement")]
        static internal void ClearAchievementDebug()
        {
        }

        [Debug("Achievement")]
        static internal void CompleteAllAchievementDebug()
        {
        }

        [Debug("Achievement")]
        static public void CompleteCurrentActiveChallengeDebug()
        {
            CompleteActiveChallengeDebug();
        }

        [Debug("Achievement")]
        static public void ClearRoadmapAchievementDebug()
        {
        }

        static public void CompleteActiveChallengeDebug(Action<UserInterfaceRequestResponse> callback = null)
        {
            // Works on the running Instance and its loaded profile, then reports success to the
            // callback whether or not a challenge was found.
            Instance.CompleteActiveChallengeDebug(Instance.playerProfile);
            if (callback != null)
                callback(new UserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Success });
        }

        internal void ClearAchievementDebug(PlayerProfileComponent profile, AchievementType? type)
        {
        }

        public void ResetBingoEvent(PlayerProfileComponent profile, BingoEventData eventData)
        {
        }

        public void SetBingoEventRequiredAmount(PlayerProfileComponent profile, BingoEventData eventData)
        {
        }
        
        internal void CompleteAllAchievementDebug(PlayerProfileComponent profile)
        {
        }

        internal void CompleteAchievementDebug(PlayerProfileComponent profile, AchievementType achievementType, string achievementId)
        {
        }
        
        internal void CompleteActiveChallengeDebug(PlayerProfileComponent profile)
        {
            // The active challenge is the first one not completed yet: its progress reaches its goal.
            AchievementData data = DefinitionsOf(AchievementType.Challenge).Find(a =>
            {
                AchievementState state = profile.GetAchievementByType(a, AchievementType.Challenge);
                return state.Active && !state.Completed;
            });
            // Without a matching challenge nothing changes; the search runs over the full
            // Challenges list, not the player's filtered one.
            if (data != null)
                profile.GetAchievementByType(data, AchievementType.Challenge).SetProgress(data.RequiredAmount);
        }

        public void OnChallengeCompleted(PlayerProfileComponent profile, AchievementData data, AchievementType type)
        {
        }

        public void CallEndMission(PlayerProfileComponent profile, MissionState mission, MissionResult.Status status, bool isMOBAMVP = false)
        {
        }
        
        public event EventHandler<AchievementsEventArgs> AchievementsClaimedEvent;

        [Remote(RemoteAttribute.Permission.Local, RemoteAttribute.Permission.Server, true, false)]
        public void Reload()
        {
        }

        private void UnloadAll()
        {
        }

        private void Unload(PlayerProfileComponent profile, List<AchievementData> achievements, Dictionary<String, AchievementState> states, AchievementType type)
        {
        }

        /// <summary>
        /// The player's profile is loaded: its achievement states are this component's profile, the
        /// lists are filtered for the player and their missing states added, and the matchers of the
        /// main, daily and weekly achievements count for it from now on.
        /// </summary>
        private void ProfileLoaded(System.Object sender, System.EventArgs e)
        {
            // Reads the global profile, not the sender; without a profile nothing loads and queued
            // subscribers keep waiting.
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            if (profile == null)
                return;
            // OnInit must come first, because LoadAchievement, LoadRecruitmentMission,
            // LoadChallenge and LoadEventBingo read this.playerProfile instead of taking a
            // parameter.
            this.OnInit(profile);
            profile.AchievementSection = this.achievementProfile;
            // tutoVersion comes from the same tutorial section that CurrentTutorial reads, so each
            // Load call gets that tutorial whenever the profile has one, and null otherwise.
            String tutoVersion = profile.TutorialSection != null ? profile.TutorialSection.Version : null;
            this.LoadAchievement(tutoVersion);
            this.LoadDaily(profile, tutoVersion);
            this.LoadWeekly(profile, tutoVersion);
            this.LoadRecruitmentMission(tutoVersion);
            this.LoadChallenge(tutoVersion);
            this.LoadGoal(tutoVersion);
            this.LoadEventBingo(tutoVersion);
            // Matchers are registered for the whole main list and for the filtered daily and
            // weekly lists; challenges, recruitment missions and event bingo get states but no
            // registration here.
            this.Register(profile, this.Achievements, AchievementType.Achievement);
            this.Register(profile, this.currentDailyList, AchievementType.Daily);
            this.Register(profile, this.currentWeeklyList, AchievementType.Weekly);
            // The flag is set and the delegate cleared before the handlers run, so a handler that
            // subscribes again from inside its callback is called at once instead of being queued.
            this.IsInit = true;
            EventHandler<AchievementEventArgs> initialized = this.achievementInitialized;
            this.achievementInitialized = null;
            if (initialized != null)
                initialized(this, new AchievementEventArgs());
        }

        private void Register(PlayerProfileComponent profile, List<AchievementData> achievements, AchievementType type)
        {
            // Skips a null list and any definition without a Matcher; each remaining matcher is
            // registered with the type, the definition and the profile.
            if (achievements == null)
                return;
            foreach (AchievementData data in achievements)
            {
                if (data.Matcher != null)
                    data.Matcher.Register(type, data, profile);
            }
        }

        
        private void OnInit(PlayerProfileComponent profile)
        {
            this.Profile = profile;
        }

        private void LoadAchievement(String tutoVersion)
        {
            Ixtarex.Log.Info("Achievement_MGR.LoadAchievement");
            // The main list is not filtered: every definition gets a state, whether or not there
            // is a tutorial.
            this.Initialize(this.playerProfile, this.Achievements, this.achievementProfile.Achievements, AchievementType.Achievement);
        }

        private void LoadDaily(PlayerProfileComponent profile, String tutoVersion)
        {
            var startTime = DateTime.Now;
            Ixtarex.Log.Info("Achievement_MGR.LoadDaily");
            var loginComponent = PlayerProfileComponent.Instance;
            String uId = loginComponent.FedId.Username;
            String[] temp = null;
            // temp only records whether the player has a RecruiterCredential; the RID check below
            // compares RID against the username, not against the credential.
            if (PlayerProfileComponent.Instance.RecruiterCredential != null)
			{
                temp = new String[]{PlayerProfileComponent.Instance.RecruiterCredential};
            }
            
            TutorialProfile tuto = TutorialProfile.CurrentTutorial(tutoVersion);
            List<AchievementData> resultList = new List<AchievementData>();
            foreach (var achi in this.Dailies)
            {
                // With a tutorial, only ids in its daily list remain, whatever RID says.
                if(tuto != null)
                {
                    if (!tuto.dailyList.Contains(achi.Id))
                    {
                        continue;
                    }
                }
                else
                {
                    // Without a tutorial, a definition with a non-empty RID is kept only for a
                    // player who has a RecruiterCredential and whose username appears in RID. For
                    // example, RID {"u1","u2"} is kept for u2 with a credential, and dropped for
                    // u3 or for u2 without one. Definitions with no RID reach the Add below for
                    // every player.
                    if (achi.RID != null && achi.RID.Length != 0)
                    {
                        if(temp != null && Array.Exists(achi.RID, item => item == uId))
                        {
                            resultList.Add(achi);
                        }
                        continue;
                    }   
                }

                resultList.Add(achi);
            }

            // The field is assigned before Initialize reads it; the elapsed time is logged in
            // milliseconds afterwards.
            this.CurrentDailyList = resultList;

            this.Initialize(profile, this.currentDailyList, this.achievementProfile.Dailies, AchievementType.Daily);

            var endTime = DateTime.Now;
            TimeSpan timeDifference = endTime-startTime;
            Ixtarex.Log.Info("Achievement_MGR.LoadDaily.End" + timeDifference.TotalMilliseconds);

        }

        /// <summary>
        /// Uses the same filter as LoadDaily, with the tutorial's weeklyList in place of its
        /// dailyList.
        /// </summary>
        private void LoadWeekly(PlayerProfileComponent profile, String tutoVersion)
        {
            Ixtarex.Log.Info("Achievement_MGR.LoadWeekly");
            var loginComponent = PlayerProfileComponent.Instance;
            String uId = loginComponent.FedId.Username;
            String[] temp = null;
            if (PlayerProfileComponent.Instance.RecruiterCredential != null)
            {
                temp = new String[]{PlayerProfileComponent.Instance.RecruiterCredential};
            }

            TutorialProfile tuto = TutorialProfile.CurrentTutorial(tutoVersion);
            List<AchievementData> resultList = new List<AchievementData>();
            foreach (var achi in this.Weeklies)
            {
                if(tuto != null)
                {
                    if (!tuto.weeklyList.Contains(achi.Id))
                    {
                        continue;
                    }
                }
                else
                {
                    if (achi.RID != null && achi.RID.Length != 0)
                    {
                        if(temp != null && Array.Exists(achi.RID, item => item == uId))
                        {
                            resultList.Add(achi);
                        }
                        continue;
                    }

                }

                resultList.Add(achi);
            }

            this.CurrentWeeklyList = resultList;

            this.Initialize(profile, this.currentWeeklyList, this.achievementProfile.Weeklies, AchievementType.Weekly);
        }


        private void LoadRecruitmentMission(String tutoVersion)
        {
            Ixtarex.Log.Info("Achievement_MGR.LoadRecruitmentMission");
            var loginComponent = PlayerProfileComponent.Instance;
            String uId =  loginComponent.FedId.Username;
            String[] temp;
            // Without a RecruiterCredential the method returns before building a list, so
            // currentRecruitmentMissionList keeps its previous value and no states are created.
            if (PlayerProfileComponent.Instance.RecruiterCredential != null)
			{
                temp = new String[]{PlayerProfileComponent.Instance.RecruiterCredential};
            }else
            {
                return;
            }
            
            TutorialProfile tuto = TutorialProfile.CurrentTutorial(tutoVersion);
            List<AchievementData> resultList = new List<AchievementData>();
            foreach (var achi in this.RecruitmentsMissions)
            {
                // With a tutorial no mission is added, so the list ends up empty.
                if(tuto != null)
                {
                }
                else
                {
                    // Unlike the other lists, a mission with a null or empty RID is dropped; a
                    // mission is kept only when the username appears in its RID.
                    if (achi.RID != null && Array.Exists(achi.RID, item => item == uId))
                    {
                        resultList.Add(achi);
                        continue;
                    }
                }
            }

            this.CurrentRecruitmentMissionList = resultList;
            this.Initialize(this.playerProfile, this.currentRecruitmentMissionList, this.achievementProfile.RecruitmentMissions, AchievementType.Mission);
        }

        /// <summary>
        /// Keeps exactly the definitions that LoadDaily's filter would keep, but tests membership
        /// in the tutorial's challengeList.
        /// </summary>
        private void LoadChallenge(String tutoVersion)
        {
            Ixtarex.Log.Info("Achievement_MGR.LoadChallenge");
            var loginComponent = PlayerProfileComponent.Instance;
            String uId = loginComponent.FedId.Username;
            String[] temp = null;
            if (PlayerProfileComponent.Instance.RecruiterCredential != null)
			{
                temp = new String[]{PlayerProfileComponent.Instance.RecruiterCredential};
            }
            TutorialProfile tuto = TutorialProfile.CurrentTutorial(tutoVersion);
            List<AchievementData> resultList = new List<AchievementData>();
            foreach (AchievementData achi in this.Challenges)
            {
                if(tuto != null)
                {
                    if (tuto.challengeList.Contains(achi.Id))
                    {
                        resultList.Add(achi);
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    if (achi.RID != null && achi.RID.Length != 0)
                    {
                        if (temp != null && Array.Exists(achi.RID, item => item == uId))
                        {
                            resultList.Add(achi);
                            continue;
                        }
                    }

                    else
                    {
                        resultList.Add(achi);
                    }
                }
            }

            this.CurrentChallengeList = resultList;

            this.Initialize(this.playerProfile, this.currentChallengeList, this.achievementProfile.Challenges, AchievementType.Challenge);
        }

        public void LoadGoal(String tutoVersion)
        {
            return;
        }

        /// <summary>
        /// Filters EventBingo by the same rule as LoadChallenge, including the tutorial's
        /// challengeList.
        /// </summary>
        private void LoadEventBingo(String tutoVersion)
        {
            Ixtarex.Log.Info("Achievement_MGR.LoadChallenge");
            var loginComponent = PlayerProfileComponent.Instance;
            String uId = loginComponent.FedId.Username;
            String[] temp = null;
            if (PlayerProfileComponent.Instance.RecruiterCredential != null)
            {
                temp = new String[]{PlayerProfileComponent.Instance.RecruiterCredential};
            }
            TutorialProfile tuto = TutorialProfile.CurrentTutorial(tutoVersion);
            List<AchievementData> resultList = new List<AchievementData>();
            foreach (AchievementData achi in this.EventBingo)
            {
                if(tuto != null)
                {
                    if (tuto.challengeList.Contains(achi.Id))
                    {
                        resultList.Add(achi);
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    if (achi.RID != null && achi.RID.Length != 0)
                    {
                        if (temp != null && Array.Exists(achi.RID, item => item == uId))
                        {
                            resultList.Add(achi);
                            continue;
                        }
                    }
                    else
                    {
                        resultList.Add(achi);
                    }
                }
            }

            this.CurrentEventBingoList = resultList;

            this.Initialize(this.playerProfile, this.currentEventBingoList, this.achievementProfile.Challenges, AchievementType.Daily);
        }

        /// <summary>
        /// Creates a state only for an id missing from states, with progress 0 and the definition's
        /// RequiredAmount, so existing states and their progress are left alone. For example,
        /// states holding "a1" and a list of a1 and a2 lead to one OnInitAchievement call, for a2.
        /// A null list or dictionary makes the method return at once.
        /// </summary>
        public void Initialize(PlayerProfileComponent profile, List<AchievementData> achievements, Dictionary<String, AchievementState> states, AchievementType type)
        {
            if (achievements == null || states == null)
                return;

            for (Int32 i = 0; i < achievements.Count; ++i)
            {
                // A Roadmap id without a state is skipped instead of being created.
                if (states.ContainsKey(achievements[i].Id) == false && type == AchievementType.Roadmap)
                    continue;

                if (states.ContainsKey(achievements[i].Id) == false)
                    profile.OnInitAchievement(type, achievements[i].Id, 0, achievements[i].RequiredAmount);
            }
        }

        public void RegisterMobaAchievements(PlayerProfileComponent profile)
        {
        }

        /// <summary>
        /// The full definition set of a type; null for a type this component does not list.
        /// </summary>
        private List<AchievementData> DefinitionsOf(AchievementType type)
        {
            // Returns the full lists themselves, not copies and not the per-player subsets;
            // Mission, Roadmap and other types outside the switch give null, which callers here
            // check or replace.
            switch (type)
            {
                case AchievementType.Achievement: return this.Achievements;
                case AchievementType.Daily: return this.Dailies;
                case AchievementType.Weekly: return this.Weeklies;
                case AchievementType.Challenge: return this.Challenges;
                case AchievementType.RecruitmentMission: return this.RecruitmentsMissions;
                case AchievementType.Goal: return this.Goals;
                case AchievementType.EventBingo: return this.EventBingo;
            }
            return null;
        }

        /// <summary>
        /// The type of the list that holds the achievement (Achievement when no list does).
        /// </summary>
        public AchievementType GetListType(AchievementData data)
        {
            // Searches in listedTypes order, so a definition held by two lists reports the first
            // one; the same object in both Dailies and EventBingo gives Daily.
            foreach (AchievementType type in listedTypes)
            {
                List<AchievementData> definitions = DefinitionsOf(type);
                if (definitions != null && definitions.Contains(data))
                    return type;
            }
            return AchievementType.Achievement;
        }

        /// <summary>
        /// Every achievement of the lists, list by list.
        /// </summary>
        public List<AchievementData> achievements
        {
            get
            {
                // Builds a new combined list on each read, in listedTypes order, so changing it
                // leaves the definition lists alone; a definition held by two lists appears twice.
                List<AchievementData> all = new List<AchievementData>();
                foreach (AchievementType type in listedTypes)
                    all.AddRange(DefinitionsOf(type) ?? new List<AchievementData>());
                return all;
            }
        }

        /// <summary>
        /// The order in which GetListType, achievements, InvokeGeneric and ResetAllAchievements
        /// walk the lists; each entry has a list in DefinitionsOf.
        /// </summary>
        private static readonly AchievementType[] listedTypes = { AchievementType.Achievement, AchievementType.Daily, AchievementType.Weekly, AchievementType.Challenge, AchievementType.RecruitmentMission, AchievementType.Goal, AchievementType.EventBingo };

        /// <summary>
        /// The star of each type's tab: how many of its achievements are completed and not claimed.
        /// </summary>
        public Dictionary<AchievementType, int> AchievementStars { get; } = new Dictionary<AchievementType, int>();

        /// <summary>
        /// Recounts the star of that type's tab from the player's achievement states.
        /// </summary>
        public void UpdateAchievementStar(AchievementType type)
        {
            // Counts each definition of the full list whose state reports Completed; with no
            // profile or an unlisted type, the entry is still written as 0. For example, 5 dailies
            // with 2 completed give AchievementStars[Daily] = 2.
            List<AchievementData> definitions = DefinitionsOf(type);
            int count = 0;
            if (definitions != null && this.playerProfile != null)
            {
                foreach (AchievementData data in definitions)
                {
                    AchievementState state = this.playerProfile.GetAchievementByType(data, type);
                    if (state != null && state.Completed)
                        ++count;
                }
            }
            this.AchievementStars[type] = count;
        }

        /// <summary>
        /// Counts a generic event of that name on the generic achievements of every list.
        /// </summary>
        public void InvokeGeneric(string name, uint count)
        {
            // Reaches every GenericAchievement matcher of every full list, whether or not the
            // definition passed the player's filter or was registered; each matcher receives
            // this.playerProfile, which is null before the profile loads.
            foreach (AchievementType type in listedTypes)
            {
                List<AchievementData> definitions = DefinitionsOf(type);
                if (definitions == null)
                    continue;
                foreach (AchievementData data in definitions)
                {
                    GenericAchievement generic = data.Matcher as GenericAchievement;
                    if (generic != null)
                        generic.Generic(this.playerProfile, name, count);
                }
            }
        }

        /// <summary>
        /// Gives the callback the achievements of that type (reloaded first when asked).
        /// </summary>
        public void GetAchievementData(Action<List<AchievementData>> callback, AchievementType type, bool reload = false)
        {
            if (reload)
                Reload();
            // The callback runs synchronously and receives the full definition list itself, not
            // the filtered one; an unlisted type gives a fresh empty list.
            callback(DefinitionsOf(type) ?? new List<AchievementData>());
        }

        /// <summary>
        /// Claims a completed achievement: its rewards go to the player and it is marked claimed.
        /// The callback fails for an unknown or not completed achievement.
        /// </summary>
        public void ClaimAchievement(AchievementType type, string id, Action<UserInterfaceRequestResponse> callback)
        {
            // Looks the id up in the full list of that type; a missing definition, profile or
            // state, or a state not completed, all end in the same failure response.
            List<AchievementData> definitions = DefinitionsOf(type);
            AchievementData data = definitions == null ? null : definitions.Find(a => a.Id == id);
            AchievementState state = data == null || this.playerProfile == null ? null : this.playerProfile.GetAchievementByType(data, type);
            if (state == null || !state.Completed)
            {
                if (callback != null)
                    callback(new UserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure, ErrorMessage = "Achievement " + id + " is not completed" });
                return;
            }
            // Rewards are given before the state is marked claimed, and the star is recounted
            // last, from the updated states.
            data.Claim(this.playerProfile);
            state.MarkAsClaim();
            UpdateAchievementStar(type);
            if (callback != null)
                callback(new UserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Success });
        }

        /// <summary>
        /// Every achievement of that type starts over: active, no progress.
        /// </summary>
        public void ResetAchievements(AchievementType type)
        {
            // Only existing states are replaced, so a definition without a state gets none; each
            // new state starts Active with the definition's RequiredAmount, and the star is
            // recounted afterwards.
            List<AchievementData> definitions = DefinitionsOf(type);
            if (definitions == null || this.playerProfile == null)
                return;
            foreach (AchievementData data in definitions)
            {
                AchievementState state = this.playerProfile.GetAchievementByType(data, type);
                if (state != null)
                    state.SetState(new AchievementState(AchievementState.State.Active) { RequiredAmount = data.RequiredAmount });
            }
            UpdateAchievementStar(type);
        }

        /// <summary>
        /// Asks the game server for the player's pending reward choices (game command gameCmdLocalGetPendingRewardChoices):
        /// the choices come down into the profile's synchronized PendingRewardChoices; callback gets the reply, a failure
        /// when no reply came.
        /// </summary>
        public void GetPendingRewardChoices(Action<UserInterfaceRequestResponse> callback = null)
        {
            // A missing link anywhere from GameApplication.Instance to the component yields null
            // here, which is answered with the prebuilt failure.
            GameCmdComponent gamecmd = GameApplication.Instance?.GameDefinition?.GetComponent<GameCmdComponent>(true);
            UserInterfaceRequestResponse failed = new UserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure, ErrorMessage = "Null response" };
            if (gamecmd == null)
            {
                callback?.Invoke(failed);
                return;
            }
            gamecmd.CallReliableAndTransaction("gameCmdLocalGetPendingRewardChoices", gamecmd.strGameCmdResponseInvalidId, response =>
            {
                // A reply that is not a UserInterfaceRequestResponse, null included, is reported
                // as that same failure.
                callback?.Invoke(response as UserInterfaceRequestResponse ?? failed);
            });
        }

        public void ResetAllAchievements()
        {
            // Resets each listed type in turn, and each call recounts its own star.
            foreach (AchievementType type in listedTypes)
                ResetAchievements(type);
        }

        private List<GoogleAchievementData> GoogleAchievementList;
        private class GoogleAchievementData
        {
            public String GameAchi_Id;
            public String GoogleAchi_Id;
            public String Description;
        }
        
        public async void TryUnlockGoogleAchievement()
        {
        }
    }

    public partial class TutorialProfile
    {
        /// <summary>
        /// The running player's tutorial when it is of the given version, else null.
        /// </summary>
        public static TutorialProfile CurrentTutorial(string version)
        {
            TutorialProfile tutorial = PlayerProfileComponent.Instance?.TutorialSection;
            // Null when there is no running profile or tutorial; the versions are compared by
            // value, so a null version matches a tutorial whose Version is also null.
            if (tutorial == null || tutorial.Version != version)
                return null;
            return tutorial;
        }
    }
}
