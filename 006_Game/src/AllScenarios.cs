using System;
using System.Collections.Generic;

namespace Game
{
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
            }
        }
    }
}
