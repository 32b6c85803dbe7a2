using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Thrown to stop the running code where the scene graph went wrong (World.PauseNow), for a
    /// debugger to look at. Whoever handles it reads why (ReasonType) and calls the resume
    /// delegates to go on.
    /// </summary>
    public class CustomDebuggingException : Exception
    {
        public enum Reason
        {
            ScenegraphError,
        }

        /// <summary>
        /// What resumes the paused code, in the order the pauses were made.
        /// </summary>
        public static readonly List<Action> ResumeDelegates = new List<Action>();

        public static Reason ReasonType { get; set; }

        public CustomDebuggingException() : base("Paused for debugging: " + ReasonType)
        {
        }
    }
}
