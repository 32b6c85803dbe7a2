using System;
using System.Collections.Generic;
using Ixtarex.Util;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    public delegate void AnimatorEventHandler(object sender, AnimatorEventArgs e);

    /// <summary>
    /// The playback state of an animator, as its events report it.
    /// </summary>
    public enum AnimatorPlaybackState
    {
        Loop
    }

    public class AnimatorEventArgs : System.EventArgs
    {
        public const string ClipEnd = "clipEnd";

        string name;
        List<string> arguments;

        float elapsedTime;

        /// <summary>
        /// The animator's playback state before the event: Loop, the one state an animator here
        /// reports.
        /// </summary>
        public AnimatorPlaybackState oldState;

        /// <summary>
        /// The object of the animator that raised the event.
        /// </summary>
        public GameObject animatedObject;

        /// <summary>
        /// Only the elapsed time is stored here. Name and Arguments stay null until they are set.
        /// </summary>
        public AnimatorEventArgs(string eventStr, float elapsedTime)
        {
            this.elapsedTime = elapsedTime;
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public List<string> Arguments
        {
            get
            {
                return arguments;
            }
            set
            {
                arguments = value;
            }
        }

        public float ElapsedTime
        {
            get
            {
                return elapsedTime;
            }
            set
            {
                elapsedTime = value;
            }
        }
    }
}
