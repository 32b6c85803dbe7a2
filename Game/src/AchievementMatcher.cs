using Ixtarex.Util;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Game
{
    public partial class AchievementMatcher
    {

        /// <summary>
        /// Carries one progress or completion notice. Every value is fixed at construction; the
        /// optional strings default to "" and CanTrack to false.
        /// </summary>
        public class AchievementProgressionEventArgs : RoutedEventArgs
        {
            public PlayerProfileComponent Profile { get; private set; }
            public AchievementData Data { get; private set; }
            public AchievementType Type { get; private set; }
            public string FedId { get; private set; }
            public bool CanTrack { get; private set; }
            public string NextAch { get; private set; }
            public string EventId { get; private set; }

            public AchievementProgressionEventArgs(
                PlayerProfileComponent profile,
                AchievementData data,
                AchievementType type,
                string fedId = "",
                bool canTrack = false,
                string nextAch = "",
                string eventId = ""
                )
            {
                Profile = profile;
                Data = data;
                Type = type;
                FedId = fedId;
                CanTrack = canTrack;
                NextAch = nextAch;
                EventId = eventId;
            }
        }

        /// <summary>
        /// A struct containing an AchievementData and AchievementType variables.
        /// </summary>
        public struct AchievementPair
        {
            AchievementData achievementData;
            AchievementType type;

            /// <summary>
            /// The pair is a struct, so TryGetValue hands back a copy. Changing its fields does not
            /// update the entry held in RegisteredAchievements.
            /// </summary>
            public AchievementData AchievementData { get { return achievementData; } set { achievementData = value; } }
            public AchievementType Type{ get { return type; } set { type = value; } }
        }


        public delegate void AchievementProgressionDelegate(PlayerProfileComponent profile, AchievementData data, AchievementType type);
        /// <summary>
        /// Each of these holds only the most recent closure built by SetProgress. A later call
        /// overwrites it, so only the latest notice is kept.
        /// </summary>
        private AchievementProgressionDelegate doLateUpdateAchievementProgressionEvent;
        private AchievementProgressionDelegate doLateUpdateAchievementCompletedEvent;

        /// <summary>
        /// Event tracking if some achievement of any type is completed.
        /// </summary>
        public static readonly RoutedEvent<AchievementProgressionEventArgs> AnyAchievementCompletedEvent = new RoutedEvent<AchievementProgressionEventArgs>();
        public event AchievementProgressionDelegate AchievementProgressionEvent;
        public event AchievementProgressionDelegate AchievementCompletedEvent;

        /// <summary>
        /// Event tracking if some achievement of any type is getting progress.
        /// </summary>
        public static readonly RoutedEvent<AchievementProgressionEventArgs> AnyAchievementProgressionStarted;
        public static readonly RoutedEvent<AchievementProgressionEventArgs> AnyAchievementProgressionEvent;

        private bool isRecruitment;

        /// <summary>
        /// Keyed by AchievementData.Id. A matcher registers one entry per achievement id, and a
        /// repeat Register for that id is ignored.
        /// </summary>
        protected Dictionary<string, AchievementPair> RegisteredAchievements = new Dictionary<string, AchievementPair>();

        private static List<AchievementPair> ToAdd = new List<AchievementPair>();
        private static List<AchievementData> ToRemove = new List<AchievementData>();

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

        /// <summary>
        /// The achievement this matcher counts for, kept when it registers.
        /// </summary>
        protected AchievementData AchievementData { get; set; }

        /// <summary>
        /// Id of the achievement this matcher counts for: the key it is registered under.
        /// </summary>
        protected string Id
        {
            get { return AchievementData != null ? AchievementData.Id : null; }
        }

        /// <summary>
        /// The state of the achievement this matcher counts for.
        /// </summary>
        protected AchievementState state
        {
            get { return AchievementData; }
        }

        /// <summary>
        /// The state of the achievement this matcher counts for, whatever list type it is in (null
        /// before it registers).
        /// </summary>
        public AchievementState untypedState
        {
            get { return AchievementData; }
        }

        /// <summary>
        /// The kind of achievement this matcher counts, with the listeners told when it completes.
        /// </summary>
        public AchievementKind type { get; } = new AchievementKind();

        /// <summary>
        /// What matchers of one achievement share: who listens to its completion.
        /// </summary>
        public class AchievementKind
        {
            public CompletionListeners mAchievementCompleted = new CompletionListeners();
        }

        /// <summary>
        /// Listeners of an achievement's completion, in either form: (profile, data, type) or
        /// (sender, AchievementArgs); each is told once per completion.
        /// </summary>
        public class CompletionListeners
        {
            private AchievementProgressionDelegate progressionListeners;
            private EventHandler<AchievementArgs> argsListeners;

            public static CompletionListeners operator +(CompletionListeners listeners, AchievementProgressionDelegate listener)
            {
                listeners.progressionListeners += listener;
                return listeners;
            }

            public static CompletionListeners operator -(CompletionListeners listeners, AchievementProgressionDelegate listener)
            {
                listeners.progressionListeners -= listener;
                return listeners;
            }

            public static CompletionListeners operator +(CompletionListeners listeners, EventHandler<AchievementArgs> listener)
            {
                listeners.argsListeners += listener;
                return listeners;
            }

            public static CompletionListeners operator -(CompletionListeners listeners, EventHandler<AchievementArgs> listener)
            {
                listeners.argsListeners -= listener;
                return listeners;
            }

            public void Raise(AchievementMatcher sender, PlayerProfileComponent profile, AchievementData data, AchievementType type)
            {
                progressionListeners?.Invoke(profile, data, type);
                argsListeners?.Invoke(sender, new AchievementArgs { Achi = data, Type = type });
            }
        }

        /// <summary>
        /// Progress counted by the matcher, and the amount that completes the achievement.
        /// </summary>
        protected int mProgression;
        protected int mGoal;

        /// <summary>
        /// Completes the achievement: its progress is set to the goal.
        /// </summary>
        protected void CompleteAchievement(PlayerProfileComponent profile)
        {
            mProgression = mGoal;
            SetProgress(profile, (uint)mGoal);
        }

        /// <summary>
        /// Counts a mission that passed the matcher's filters: one more on the achievement it is
        /// registered for (nothing when it is not registered).
        /// </summary>
        protected void CompleteMission(PlayerProfileComponent profile, LevelType levelType, string mission, string scenario, Difficulty? difficulty)
        {
            if (Id != null && RegisteredAchievements.ContainsKey(Id))
                AddProgress(profile);
        }

        /// <summary>
        /// Reports the counted progress on the achievement.
        /// </summary>
        protected void ShowAchievementData(PlayerProfileComponent profile)
        {
            SetProgress(profile, (uint)mProgression);
        }

        /// <summary>
        /// Adds a new Achievement to track.
        /// </summary>
        /// <param name="type">Daily/Weekly/Achievement type.</param>
        /// <param name="achi">AchievementData to check for.</param>
        /// <param name="profile">PlayerProfileComponent to track progress on.</param>
        public virtual void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            // A duplicate id returns here without re-reading progress or building new closures.
            if (!RegisteredAchievements.ContainsKey(achi.Id))
            {
                AchievementPair tempPair = new AchievementPair();
                tempPair.AchievementData = achi;
                tempPair.Type = type;
                // The pair must be in the dictionary before SetProgress runs. The two-argument
                // SetProgress looks the pair up by Id and logs an error when it finds nothing.
                RegisteredAchievements.Add(achi.Id, tempPair);
                AchievementData = achi;
                achi.Goal.Type = type;
                mGoal = (int)achi.RequiredAmount;
                AchievementState tempAchievement = null;
                switch (type)
                {
                    case AchievementType.Daily:
                        tempAchievement = profile.GetDailyAchievement(achi);
                        break;
                    case AchievementType.Weekly:
                        tempAchievement = profile.GetWeeklyAchievement(achi);
                        break;
                    case AchievementType.Achievement:
                        tempAchievement = profile.GetMainAchievement(achi);
                        break;
                }
                // This writes the stored progress back onto itself. Completion is the same before
                // and after, so no completion notice is built; only the progression closure is
                // stored.
                SetProgress(profile, tempAchievement.progression);
            }
        }

        /// <summary>
        /// Removes an Achievement to track.
        /// </summary>
        /// <param name="type">Daily/Weekly/Achievement type.</param>
        /// <param name="achi">AchievementData to check for.</param>
        /// <param name="profile">PlayerProfileComponent to track progress on.</param>
        public virtual void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            if (RegisteredAchievements.ContainsKey(achi.Id))
            {
                RegisteredAchievements.Remove(achi.Id);
            }
        }

        #region EngineFunctions
        /// <summary>
        /// Clears the deferred add and remove lists.
        /// </summary>
        public static void RunDeferredAddRemove()
        {
            if (ToRemove.Count > 0)
            {
                ToRemove.Clear();
            }

            if (ToAdd.Count > 0)
            {
                ToAdd.Clear();
            }
        }

        /// <summary>
        /// Sets the progress of a specific achievement according to its type.
        /// </summary>
        /// <param name="profile">Profile associated to the achievement.</param>
        /// <param name="newProgress">The progress to set.</param>
        /// <param name="AchievementData">Id of the achievement.</param>
        /// <param name="Type">Type of the achievement.</param>
        /// <param name="isRecruiter">Wether or not the achievement is a recruitment achievement.</param>
        protected void SetProgress(PlayerProfileComponent profile, uint newProgress, AchievementData AchievementData, AchievementType Type , bool isRecruiter=false)
        {
            AchievementState ach = null;
            switch (Type)
            {
                case AchievementType.Daily:
                    ach = profile.GetDailyAchievement(AchievementData);
                    break;
                case AchievementType.Weekly:
                    ach = profile.GetWeeklyAchievement(AchievementData);
                    break;
                case AchievementType.Achievement:
                    ach = profile.GetMainAchievement(AchievementData);
                    break;
            }

            // Completion is read before the new value is written. The completion notice then fires
            // only on a change from not completed to completed, never again for an achievement
            // that was already complete.
            bool completedBeforeProgress = false;
            if (ach != null)
            {
                if (ach.Completed)
                    completedBeforeProgress = true;

                // Any value is written as given, including one lower than the current progress.
                ach.progression = newProgress;
                if (profile != null)
                {
                    // The closure is only stored here. When it runs, it raises
                    // AchievementProgressionEvent once and then sets the event to null, so each
                    // subscriber is told one time and must subscribe again.
                    doLateUpdateAchievementProgressionEvent = delegate
                    {
                        if (AchievementProgressionEvent != null)
                            AchievementProgressionEvent(profile, AchievementData, Type);
                        AchievementProgressionEvent = null;
                    };

                    CampaignComponent campaign = profile.GetComponent<CampaignComponent>();

                    if (ach.Completed && !completedBeforeProgress)
                    {
                        // Same one-time pattern as the progression closure. It is built only on
                        // the change to completed.
                        doLateUpdateAchievementCompletedEvent = delegate
                        {
                            if (AchievementCompletedEvent != null)
                                AchievementCompletedEvent(profile, AchievementData, Type);
                            AchievementCompletedEvent = null;
                        };

                        // The listeners of this matcher's completion and of any completion are told now.
                        type.mAchievementCompleted.Raise(this, profile, AchievementData, Type);
                        AchievementComponent.Instance?.OnAchievementCompleted(profile, AchievementData, Type);

                        // A locked tutorial step is completed only when its tutorial data asks for
                        // achievement progress to be reported.
                        if (Game.TutorialController.Instance.CurrentStep != null)
                        {
                            if (Game.TutorialController.Instance.CurrentStep.IsLocked &&
                               TutorialData.ShouldReportAchievementProgress(Game.TutorialController.Instance.CurrentStep.id.Data.Id))
                            {
                                TutorialController.Instance.CurrentStep.Complete();
                            }
                        }

                        // The profile passed here comes from the campaign component, not from the
                        // profile argument. The event carries the goal's type, next achievement
                        // and event id.
                        AchievementData.OnCraftComplete(new AchievementProgressionEventArgs(campaign.Profile, AchievementData, AchievementData.Goal.Type, "", false, AchievementData.Goal.NextAchievement, AchievementData.Goal.EventId));
                    }
                }
            }
        }

        /// <summary>
        /// Sets the progress of a specific achievement according to its type.
        /// </summary>
        /// <param name="profile">Profile associated to the achievement.</param>
        /// <param name="newProgress">The progress to set.</param>
        protected void SetProgress(PlayerProfileComponent profile, uint newProgress)
        {
            AchievementPair tempPair;
            // Uses the pair registered under Id, not an AchievementData argument. An unregistered
            // matcher only logs an error.
            if (RegisteredAchievements.TryGetValue(Id, out tempPair))
            {
                SetProgress(profile, newProgress, tempPair.AchievementData, tempPair.Type);
            }
            else
            {
                Ixtarex.Log.Error("Trying to SetProgress on an achievement with this Id: " + Id);
            }
        }

        /// <summary>
		/// Tries to set the progress on an achievement, but will cancel if there is already a pontentially higher progress saved.
		/// </summary>
		/// <param name="profile"> PlayerProfileComponent to track progress on.</param>
		/// <param name="possibleMaxValue"> Value to set the current progress to. This is NOT added on top of current value.</param>
        protected void TrySetMaxProgress(PlayerProfileComponent profile, uint possibleMaxValue)
        {
            AchievementPair tempPair;
            if (RegisteredAchievements.TryGetValue(Id, out tempPair))
            {
                AchievementState achievement = profile.GetAchievementByType(tempPair.AchievementData, tempPair.Type);
                // Only a strictly higher value is written. For example, with progress 5, a value
                // of 3 or 5 changes nothing and raises no notice, while 7 sets it to 7.
                if (possibleMaxValue > achievement.progression)
                    SetProgress(profile, possibleMaxValue);
            }
            else
            {
                Ixtarex.Log.Error("Trying to TrySetMaxProgress on an achievement with this Id: " + Id);
            }
        }

        /// <summary>
        /// Increments the progress of a specific achievement according to its type.
        /// </summary>
        /// <param name="profile">Profile associated to the achievement.</param>
        /// <param name="count">The progress to add.</param>
        /// <param name="achievementData">Achievement data id of the achievement.</param>
        /// <param name="type">Type of the achievement.</param>
        /// <param name="isRecruiter">Wether or not the achievement is a recruitment achievement.</param>
        protected void AddProgress(PlayerProfileComponent profile, uint count, AchievementData achievementData, AchievementType type , bool isRecruiter = false)
        {
            AchievementState ach = null;
            switch(type)
            {
                case AchievementType.Weekly:
                    {
                        ach = profile.GetWeeklyAchievement(achievementData);

                        break;
                    }
                case AchievementType.Daily:
                    {
                        ach = profile.GetDailyAchievement(achievementData);

                        break;
                    }
                case AchievementType.Achievement:
                    {
                        ach = profile.GetMainAchievement(achievementData);

                        break;
                    }
            }

            if(ach != null)
            {
                // The new value is the current progress plus count. The uint sum wraps past
                // uint.MaxValue in the default unchecked context.
                SetProgress(profile, ach.progression + count, achievementData, type, isRecruiter);
            }
        }

        /// <summary>
        /// Increments the progress of a specific achievement according to its type.
        /// </summary>
        /// <param name="profile">Profile associated to the achievement.</param>
        /// <param name="count">The progress to add.</param>
        protected void AddProgress(PlayerProfileComponent profile, uint count=1, bool isRecruiter = false)
        {
            AchievementPair tempPair;
            if (RegisteredAchievements.TryGetValue(Id, out tempPair))
            {
                AddProgress(profile, count, tempPair.AchievementData, tempPair.Type , isRecruiter);
            }
            else
            {
                Ixtarex.Log.Error("Trying to AddProgress on an achievement with this Id: " + Id);
            }
        }

        /// <summary>
        /// Add progress to the achievement of the current matcher on a specific type of achievements.
        /// </summary>
        /// <param name="profile">Profile associated to the achievement.</param>
        /// <param name="Type">Type of achievement (Daily, Weekly or Achievement)</param>
        /// <param name="count">Count to add of progress. Equal to 1 per default.</param>
        /// <param name="isRecruiter">Wether or not the achievement is a recruitment achievement.</param>
        protected void AddProgressToType(PlayerProfileComponent profile,AchievementType Type ,uint count=1, bool isRecruiter=false)
        {
            AchievementState achi;
            switch(Type)
            {
                case AchievementType.Daily:
                    achi = profile.GetDailyAchievement(this.AchievementData);
                    break;
                case AchievementType.Weekly:
                    achi = profile.GetWeeklyAchievement(this.AchievementData);
                    break;
                case AchievementType.Achievement:
                    achi = profile.GetMainAchievement(this.AchievementData);
                    break;
                default:
                    achi = null;
                    break;
            }

            // Progress is added to the matcher's achievement of the requested type, when the
            // profile holds one.
            if (achi != null)
            {
                AddProgress(profile, count, this.AchievementData, Type, isRecruiter);
            }
        }

        /// <summary>
        /// Descendable function for Recruitment achievements.
        /// </summary>
        /// <param name="profile">Profile associated to the achievement.</param>
        /// <param name="type">Type of recruitment.</param>
        /// <param name="extraData">Extra Data as a Json object. Could be configured to match.</param>
        protected virtual void RecruitAchievement(PlayerProfileComponent profile, string type, JObject extraData)
        {
        }

        /// <summary>
        /// Descendable function for Goal Completion achievements.
        /// To be called if a certain goal is completed.
        /// </summary>
        /// <param name="profile">Profile associated to the achievement.</param>
        protected virtual void GoalCompletionCheck(PlayerProfileComponent profile)
        {
        }

        #endregion
    }

    /// <summary>
    /// The player's campaign, a component beside the player's profile (its template carries both):
    /// Profile is that profile, which the matchers' completion notices carry.
    /// </summary>
    [Ixtarex.Engine.Component("Meta/Campaign")]
    public class CampaignComponent : Ixtarex.Engine.Component
    {
        public PlayerProfileComponent Profile
        {
            get { return GameObject.GetComponent<PlayerProfileComponent>(); }
        }
    }
}
