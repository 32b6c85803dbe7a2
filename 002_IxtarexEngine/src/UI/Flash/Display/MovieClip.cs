using Ixtarex.Engine.UI.Flash.Geom;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Flash.Display
{
    /// <summary>
    /// Implementation of the MovieClip class.
    /// </summary>
    public class MovieClip : Sprite, IFastAccess
    {
        #region Internal and private fields

        /// <summary>
        /// The index of the current frame
        /// </summary>
        private int currentFrame;

        /// <summary>
        /// Total number of frames
        /// </summary>
        private int totalFrames;

        /// <summary>
        /// Tells if the movie is currently playing
        /// </summary>
        private bool isPlaying;

        /// <summary>
        /// The scripts associated to each frame
        /// </summary>
        private Dictionary<int, FrameScript> frameScripts=new Dictionary<int,FrameScript>();

        /// <summary>
        /// The script currently being executed
        /// </summary>
        private FrameScript gotoFrameScript;

        /// <summary>
        /// The script currently being executed
        /// </summary>
        private FrameScript currentFrameScript;

        #endregion

        #region Properties

        /**
         * Properties
         **/

        /// <summary>
        /// The current frame in which the playhead is located in the timeline of the MovieClip instance.
        /// </summary>
        [Category("MovieClip")]
        public int CurrentFrame
        {
            // currentFrame has no initializer, so this reads 0 until the field is assigned.
            get { return currentFrame; }
            // Internal setter: code outside this assembly can read the frame but must move the
            // playhead through the public Goto, NextFrame and PrevFrame methods.
            internal set
            {
            }
        }

        /// <summary>
        /// The total number of frames in the MovieClip instance.
        /// </summary>
        [Category("MovieClip")]
        public int TotalFrames
        {
            // totalFrames has no initializer, so a new instance reports 0 frames until the field
            // is assigned.
            get { return totalFrames; }
            // Internal, so outside code cannot change the frame count directly.
            internal set
            {
            }
        }

        /// <summary>
        /// The label of the current frame in which the playhead is located in the timeline of the MovieClip instance.
        /// </summary>
        [Category("MovieClip")]
        public string CurrentFrameLabel
        {
            // Get-only auto-property: it can be set only in a MovieClip constructor and is null if
            // none sets it.
            get;
        }

        /// <summary>
        /// The label at the end of the script of the current frame in the timeline of the MovieClip instance.
        /// </summary>
        [Category("MovieClip")]
        public string CurrentLabel
        {
            get;
        }

        /// <summary>
        /// Returns an array of FrameLabel objects from the current scene.
        /// </summary>
        [Category("MovieClip")]
        public FrameLabel[] CurrentLabels
        {
            // Each read returns the same array instance, so a caller that changes an element
            // changes it for every other reader.
            get;
        }

        /// <summary>
        /// Indicates whether the movie clip is currently playing.
        /// </summary>
        [Category("MovieClip")]
        public bool IsPlaying
        {
            // isPlaying has no initializer, so a new MovieClip reports false until the field is
            // assigned.
            get { return isPlaying; }
            // Internal, so outside code starts and stops playback through Play and Stop rather
            // than through this property.
            internal set{}
        }

        #endregion

        #region Constructor
        
        /// <summary>
        /// Initializes a new instance of the <see cref="MovieClip"/> class.
        /// </summary>
        /// <param name="movieDef">The defintion of the MovieClip.</param>
        public MovieClip(MovieClipDefinition movieDef = null)
            : base(movieDef)
        {
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Sends the playhead to the specified frame and starts playback.
        /// </summary>
        /// <param name="frame">The frame number to go to.</param>
        public void GotoAndPlay(
              int frame // number: the frame number to go to
            )
        {
        }

        /// <summary>
        /// Send to and play from the specified frame
        /// </summary>
        /// <param name="label">The frame to go to</param>
        public void GotoAndPlay(string label)
        {
        }

        /// <summary>
        /// Send to and stop at the specified frame
        /// </summary>
        /// <param name="frame">The frame number to go to</param>
        public void GotoAndStop(int frame)
        {
        }

        /// <summary>
        /// Send to and stop at the specified frame
        /// </summary>
        /// <param name="label">The frame number to go to</param>
        public void GotoAndStop(string label)
        {
        }

        /// <summary>
        /// Send to the next frame and play
        /// </summary>
        public void NextFrame()
        {
        }

        /// <summary>
        /// Send to the previous frame and stop
        /// </summary>
        public void PrevFrame()
        {
        }

        /// <summary>
        /// Starts playing the movie
        /// </summary>
        public void Play()
        {
        }

        /// <summary>
        /// Stops playing the movie
        /// </summary>
        public void Stop()
        {
        }

        /// <summary>
        /// Static Stop method
        /// </summary>
        /// <param name="movie">The movie to stop</param>
        public static void StopScript(MovieClip movie)
        {
        }

        /// <summary>
        /// Associate a script with a frame
        /// </summary>
        /// <param name="frame">Frame number</param>
        /// <param name="frameScript">the script to associate to the frame</param>
        public void AddFrameScript(int frame, FrameScript frameScript)
        {
        }

        /// <summary>
        /// Associate a script with a frame using the frame Label
        /// </summary>
        /// <param name="label">The frame label</param>
        /// <param name="frameScript">The script to associate with that frame</param>
        public void AddFrameScript(string label, FrameScript frameScript)
        {
        }

        /// <summary>
        /// Associates a set of scripts to their corresponding frames
        /// </summary>
        /// <param name="scripts">the Dictionary of scripts</param>
        public void AddFrameScripts(Dictionary<string, FrameScript> scripts)
        {
        }

        /// <summary>
        /// Remove the script associated with a frame
        /// </summary>
        /// <param name="frame">the frame number</param>
        public void RemoveFrameScript(int frame)
        {
        }

        #endregion
        #region Internal and Private methods

        /**
         * internal
         **/

        /// <summary>
        /// Dictionary containing the labels for each frame.
        /// </summary>
        private Dictionary<int, string> FrameToLabel {get;}

        /// <summary>
        /// Dictionary containing the frames for each label.
        /// </summary>
        private Dictionary<string, int> LabelToFrame
        {get;}
        
        /// <summary>
        /// List of scripts set on frames
        /// </summary>
        private Dictionary<int, FrameScript> FrameScripts
        {
            // Replaces frameScripts by reference without copying entries, so later changes to the
            // caller's dictionary are seen here. A null value also replaces the empty dictionary
            // the field starts with.
            set { frameScripts = value; }
        }

        /// <summary>
        /// Sets the current script on a frame
        /// </summary>
        /// <param name="frame">the frame number</param>
        internal void SetFrameScript(int frame)
        {
        }

        #endregion MovieClip methods

        #region Overriding Sprite class

        /// <summary>
        /// Advance to the next frame
        /// </summary>
        /// <param name="dt">Delta time (time between each call to this method.)</param>
        public override void Advance(ref TimeSpan dt)
        {
        }

        /// <summary>
        /// Updates the NeedsAdvance member.<para/>
        /// This method exists in DisplayObject but as its implementation
        /// needs for characters/timeline to be loaded, it cannot be called from the constructor 
        /// so it is overridden here in the MovieClip class.
        /// </summary>
        protected virtual void UpdateNeedsAdvance()
        {
        }

        #endregion Overriding Sprite class

        /// <summary>
        /// MovieClip lists IFastAccess again in its base list, so interface calls on a MovieClip
        /// map here rather than to Sprite's implementation.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }


    }
}
