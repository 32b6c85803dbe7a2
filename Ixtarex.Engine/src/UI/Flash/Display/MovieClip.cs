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
        /// Whether the loaded movie's clips take several touches at once (its component's
        /// MultiTouch).
        /// </summary>
        public static bool MULTI_TOUCH;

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
                currentFrame = value;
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
                totalFrames = value;
            }
        }

        /// <summary>
        /// The label of the current frame in which the playhead is located in the timeline of the MovieClip instance.
        /// </summary>
        [Category("MovieClip")]
        public string CurrentFrameLabel
        {
            // Null on a frame that has no label of its own.
            get { return FrameToLabel.TryGetValue(currentFrame, out string label) ? label : null; }
        }

        /// <summary>
        /// The label at the end of the script of the current frame in the timeline of the MovieClip instance.
        /// </summary>
        [Category("MovieClip")]
        public string CurrentLabel
        {
            // The label of the current frame, or of the nearest labelled frame before it.
            get
            {
                for (int frame = currentFrame; frame > 0; frame--)
                {
                    if (FrameToLabel.TryGetValue(frame, out string label))
                        return label;
                }
                return null;
            }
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
            private set;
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
            internal set
            {
                isPlaying = value;
                UpdateNeedsAdvance();
            }
        }

        /// <summary>
        /// Raised when the playing clip reaches its last frame or the end of the label it plays;
        /// the event's Name is that label.
        /// </summary>
        public Ixtarex.Engine.AnimatorEventHandler ClipEndHandler { get; set; }

        #endregion

        #region Constructor
        
        /// <summary>
        /// Initializes a new instance of the <see cref="MovieClip"/> class.
        /// </summary>
        /// <param name="movieDef">The defintion of the MovieClip.</param>
        public MovieClip(MovieClipDefinition movieDef = null)
            : base(movieDef)
        {
            // A clip of no timeline, like one of a movie that isn't there, holds one empty frame.
            totalFrames = movieDef == null ? 1 : System.Math.Max(1, movieDef.FrameCount);
            FrameToLabel = movieDef == null ? new Dictionary<int, string>() : movieDef.FrameToLabel;
            LabelToFrame = movieDef == null ? new Dictionary<string, int>() : movieDef.LabelToFrame;
            CurrentLabels = movieDef == null ? new FrameLabel[0] : movieDef.Labels;
            currentFrame = 1;
            isPlaying = true;
            UpdateNeedsAdvance();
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
            GotoFrame(frame);
            Play();
        }

        /// <summary>
        /// Send to and play from the specified frame
        /// </summary>
        /// <param name="label">The frame to go to</param>
        public void GotoAndPlay(string label)
        {
            GotoAndPlay(FrameOf(label));
        }

        /// <summary>
        /// Send to and stop at the specified frame
        /// </summary>
        /// <param name="frame">The frame number to go to</param>
        public void GotoAndStop(int frame)
        {
            Stop();
            GotoFrame(frame);
        }

        /// <summary>
        /// Send to and stop at the specified frame
        /// </summary>
        /// <param name="label">The frame number to go to</param>
        public void GotoAndStop(string label)
        {
            GotoAndStop(FrameOf(label));
        }

        /// <summary>
        /// Plays the animation of a label: from the label to the frame before the next one (or the
        /// last frame), and then end runs. A clip without that label has no such animation, so
        /// end runs at once.
        /// </summary>
        public void gotoAndPlayFrame(string label, FrameScript end)
        {
            FrameLabel start = Array.Find(CurrentLabels, l => l.Name == label);
            if (start == null)
            {
                end(this);
                return;
            }

            int last = TotalFrames;
            foreach (FrameLabel other in CurrentLabels)
            {
                if (other.Frame > start.Frame && other.Frame - 1 < last)
                {
                    last = other.Frame - 1;
                }
            }

            AddFrameScript(last, m =>
            {
                m.RemoveFrameScript(last);
                end(m);
            });
            GotoAndPlay(label);
        }

        /// <summary>
        /// Sends the playhead to a label and stops there; a clip without that label stays where it
        /// is.
        /// </summary>
        public void gotoAndStopFrame(string label)
        {
            if (Array.Exists(CurrentLabels, l => l.Name == label))
            {
                GotoAndStop(label);
            }
        }

        /// <summary>
        /// Send to the next frame and play
        /// </summary>
        public void NextFrame()
        {
            GotoAndPlay(currentFrame % totalFrames + 1);
        }

        /// <summary>
        /// Send to the previous frame and stop
        /// </summary>
        public void PrevFrame()
        {
            GotoAndStop(System.Math.Max(1, currentFrame - 1));
        }

        /// <summary>
        /// Starts playing the movie
        /// </summary>
        public void Play()
        {
            IsPlaying = true;
        }

        /// <summary>
        /// Plays the movie on from the frame it stopped at (Play).
        /// </summary>
        public void Resume()
        {
            Play();
        }

        /// <summary>
        /// A descendant of the clip takes its place again after the clip changed: its transform is
        /// worked out anew.
        /// </summary>
        public void RecalculatePosition(DisplayObject child)
        {
            if (IsChild(child))
                child.ValidateTransformNow();
        }

        /// <summary>
        /// Stops playing the movie
        /// </summary>
        public void Stop()
        {
            IsPlaying = false;
        }

        /// <summary>
        /// Static Stop method
        /// </summary>
        /// <param name="movie">The movie to stop</param>
        public static void StopScript(MovieClip movie)
        {
            movie.Stop();
        }

        /// <summary>
        /// Associate a script with a frame
        /// </summary>
        /// <param name="frame">Frame number</param>
        /// <param name="frameScript">the script to associate to the frame</param>
        public void AddFrameScript(int frame, FrameScript frameScript)
        {
            frameScripts[frame] = frameScript;
        }

        /// <summary>
        /// Associate a script with a frame using the frame Label
        /// </summary>
        /// <param name="label">The frame label</param>
        /// <param name="frameScript">The script to associate with that frame</param>
        public void AddFrameScript(string label, FrameScript frameScript)
        {
            AddFrameScript(FrameOf(label), frameScript);
        }

        /// <summary>
        /// Associates a set of scripts to their corresponding frames
        /// </summary>
        /// <param name="scripts">the Dictionary of scripts</param>
        public void AddFrameScripts(Dictionary<string, FrameScript> scripts)
        {
            foreach (var script in scripts)
            {
                AddFrameScript(script.Key, script.Value);
            }
        }

        /// <summary>
        /// Remove the script associated with a frame
        /// </summary>
        /// <param name="frame">the frame number</param>
        public void RemoveFrameScript(int frame)
        {
            frameScripts.Remove(frame);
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
            currentFrameScript = frameScripts.TryGetValue(frame, out FrameScript script) ? script : null;
        }

        /// <summary>
        /// Moves the playhead and runs the script of the frame it lands on. Frames count from 1; a
        /// frame past the end is the last one.
        /// </summary>
        private void GotoFrame(int frame)
        {
            currentFrame = System.Math.Min(System.Math.Max(1, frame), totalFrames);
            SetFrameScript(currentFrame);
            gotoFrameScript = currentFrameScript;
            if (gotoFrameScript != null)
            {
                gotoFrameScript(this);
            }
        }

        /// <summary>
        /// The frame of a label; a label the timeline doesn't have is an error, as in Flash. A clip
        /// whose timeline has no label (a blank placeholder's) stays on the frame it is on.
        /// </summary>
        private int FrameOf(string label)
        {
            if (LabelToFrame.Count == 0)
                return currentFrame;
            if (!LabelToFrame.TryGetValue(label, out int frame))
                throw new ArgumentException("Frame label " + label + " not found", nameof(label));
            return frame;
        }

        #endregion MovieClip methods

        #region Overriding Sprite class

        /// <summary>
        /// Advance to the next frame
        /// </summary>
        /// <param name="dt">Delta time (time between each call to this method.)</param>
        public override void Advance(ref TimeSpan dt)
        {
            if (isPlaying)
            {
                int next = currentFrame % totalFrames + 1;
                if (ClipEndHandler != null && (next == 1 || FrameToLabel.ContainsKey(next)))
                {
                    // The clip or its label has reached its end; the handler may send it elsewhere.
                    int frame = currentFrame;
                    ClipEndHandler(this, new Ixtarex.Engine.AnimatorEventArgs(Ixtarex.Engine.AnimatorEventArgs.ClipEnd, (float)dt.TotalSeconds) { Name = CurrentLabel });
                    if (frame != currentFrame || !isPlaying)
                        return;
                }
                GotoFrame(next);
            }
        }

        /// <summary>
        /// Updates the NeedsAdvance member.<para/>
        /// This method exists in DisplayObject but as its implementation
        /// needs for characters/timeline to be loaded, it cannot be called from the constructor 
        /// so it is overridden here in the MovieClip class.
        /// </summary>
        protected virtual void UpdateNeedsAdvance()
        {
            NeedsAdvance = isPlaying && totalFrames > 1;
        }

        #endregion Overriding Sprite class

        /// <summary>
        /// MovieClip lists IFastAccess again in its base list, so interface calls on a MovieClip
        /// map here rather than to Sprite's implementation.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        private static readonly System.Reflection.MethodInfo setFastValue = typeof(MovieClip).GetInterfaceMap(typeof(IFastAccess)).TargetMethods.First(m => m.Name.EndsWith("SetFastValue") && m.GetParameters().Length == 3);

        /// <summary>
        /// Sets a member by its token as MovieClip itself does, for a subclass that lists
        /// IFastAccess again and hands on the tokens it doesn't handle.
        /// </summary>
        public static void fastaccess_set0(MovieClip clip, int token, int level, object value)
        {
            setFastValue.Invoke(clip, new object[] { token, level, value });
        }


    }
}
