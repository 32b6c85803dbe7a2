using System;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Tutorial progress that is stored in the player profile.
    /// </summary>
    public partial class TutorialProfile
    {
        private string startingStep;
        private string version;
        private int hUB;

        /// <summary>
        /// Public fields that stay null until assigned, so callers must create them before adding
        /// entries.
        /// </summary>
        public List<string> CommandHistory;

        public Dictionary<string, int> ContextualShownTable;

        /// <summary>
        /// Ids of the dailies, weeklies and challenges offered while this tutorial runs; any other
        /// one is left out of the current lists (AchievementComponent).
        /// </summary>
        public List<string> dailyList = new List<string>();

        public List<string> weeklyList = new List<string>();

        public List<string> challengeList = new List<string>();

        #region Getters & Setters
        public string StartingStep { set { startingStep = value; } }

        public string Version
        {
            get { return version; }
            set
            {
                version = value;
            }
        }

        public int HUB { set { hUB = value; } }
        #endregion

        /// <summary>
        /// The overload without a step takes no argument, so it cannot name a step.
        /// </summary>
        public void MarkHasDone()
        {
        }

        public void MarkHasDone(string step)
        {
        }
    }
}
