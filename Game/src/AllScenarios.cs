using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    /// <summary>
    /// Whether a scenario's requirement to be played is met.
    /// </summary>
    public enum ScenarioRequirementState { MET, UNMET }

    /// <summary>
    /// Unlock state for every scenario, per difficulty and per mission.
    /// </summary>
    public class AllScenarios
    {
        public List<Scenario> Scenarios;

        private bool _IsNew;
        public bool IsNew
        {
            set { }
        }

        public void ResetTowerProgress() { }

        /// <summary>
        /// The scenario of that name; null when none is.
        /// </summary>
        public Scenario Get(string id)
        {
            return Scenarios?.Find(scenario => scenario.Name == id);
        }

        /// <summary>
        /// The last scenario played to its end (null when none is); nextScenarioState tells whether the
        /// one after it is unlocked.
        /// </summary>
        public Scenario GetLastCompletedScenario(out ScenarioRequirementState nextScenarioState)
        {
            int index = Scenarios == null ? -1 : Scenarios.FindLastIndex(scenario => scenario.Completed);
            Scenario next = Scenarios != null && index + 1 < Scenarios.Count ? Scenarios[index + 1] : null;
            nextScenarioState = next != null && next.Missions.Count > 0 && next.Missions[0].MissionIsUnlocked ? ScenarioRequirementState.MET : ScenarioRequirementState.UNMET;
            return index < 0 ? null : Scenarios[index];
        }

        /// <summary>
        /// The unlocked adventure scenarios as counted when the profile last received this category.
        /// </summary>
        public int currentAdventuresUnlocked;

        /// <summary>
        /// The scenarios whose first mission is unlocked.
        /// </summary>
        public int TotalUnlockedAdventureScenarios
        {
            get { return Scenarios == null ? 0 : Scenarios.Count(scenario => scenario.Missions != null && scenario.Missions.Count > 0 && scenario.Missions[0].MissionIsUnlocked); }
        }

        /// <summary>
        /// By default this unlocks Normal difficulty and keeps linear unlocking unless
        /// ignoreLinearUnlock is true.
        /// </summary>
        internal void UnlockScenario(int numMissions, int scenarioIdx, bool ignoreLinearUnlock = false, Difficulty diff = Difficulty.Normal, bool unlockNormalByDefault = true) { }
        internal void UnlockDifficulty(int scenarioIdx, Difficulty diff) { }
        internal void UnlockMission(int scenarioIdx, Difficulty diff, int missionIdx) { }

        public class Scenario
        {
            /// <summary>
            /// Keyed by a string per difficulty, while the unlock methods take the Difficulty enum.
            /// </summary>
            public Dictionary<string, List<MissionData>> UnlockedLevelsPerDifficulty;

            /// <summary>
            /// The scenario's name, whether it was played to its end, the stars won in it so far and its
            /// missions in order.
            /// </summary>
            public string Name { get; set; }
            public bool Completed { get; set; }
            public int CurrentStarCount { get; set; }
            public List<MissionData> Missions { get; set; } = new List<MissionData>();

            private bool _SequentialUnlock;
            public bool SequentialUnlock
            {
                set { }
            }

            private bool _IsNew;
            public bool IsNew
            {
                set { }
            }

            /// <summary>
            /// The parameterless constructor sits beside the one taking unlockNormalByDefault, for
            /// serializers that need it.
            /// </summary>
            public Scenario() { }
            public Scenario(bool unlockNormalByDefault) { }

            /// <summary>
            /// With no argument this resets Normal difficulty only.
            /// </summary>
            public void ResetProgress(Difficulty diff = Difficulty.Normal) { }
            internal void UnlockDifficulty(Difficulty diff) { }
            internal void UnlockMission(Difficulty diff, int missionIdx) { }

            /// <summary>
            /// Progress for one mission: whether it is cleared and the earliest time of the next
            /// attempt.
            /// </summary>
            public class MissionData
            {
                private bool _Cleared;
                public bool Cleared
                {
                    set { }
                }

                private DateTime _NextAttempt;
                public DateTime NextAttempt
                {
                    set { }
                }
                public void ResetProgress() { }

                /// <summary>
                /// The mission's id, whether the player may play it, the stars won in it and the
                /// difficulty it is unlocked at.
                /// </summary>
                public string MissionID { get; set; }
                public bool MissionIsUnlocked { get; set; }
                public int StarsCount { get; set; }
                public Difficulty MissionDifficulty { get; set; }
            }
        }
    }
}
