/*
 * Event argument types for tutorials. One wraps a tutorial's data plus a skipped flag, and the
 * other carries a tutorial id with a success flag.
 */
using System;

namespace Game
{
    #region Tutorial
    public class TutorialEventArgs : EventArgs
    {
        /// <summary>
        /// Fixed at construction, though the data object it points to can still be changed through
        /// its setters.
        /// </summary>
        public readonly TutorialData Tdata;

        /// <summary>
        /// The tutorial was skipped rather than played through.
        /// </summary>
        public bool IsSkipped { get; set; }

        public TutorialEventArgs(TutorialData tdata)
        {
            Tdata = tdata;
        }
    }

    public class TutorialCompleteArgs : EventArgs
    {
        public readonly string TutoId;
        public readonly bool Success;

        public TutorialCompleteArgs(string tutoId, bool success)
        {
            TutoId = tutoId;
            Success = success;
        }
    }
    #endregion
}
