/*
 * Plays a cinematic's actor groups across a time range, either one named clip or the whole
 * cinematic. Play(string) chooses the range and calls BeginPlay, which marks the component as
 * playing, moves to the start and raises the start event. Each OnUpdate then advances the shared
 * time field by the frame's delta. At the end of the range it either wraps around or moves to the
 * end and calls EndPlay, which raises the stop event. Play(float) is the single place that stores
 * the time and pushes it to every actor group. OnPlayAsync turns the stop event into a task result
 * by comparing that time with the range's end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    [Ixtarex.Sequences.Scriptable]
    [Component("Animation/Cinematic")]
    public class CinematicComponent : Component, Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// Setting Time only seeks through Play(float): it does not start or stop playback and does
        /// not change the range.
        /// </summary>
        [Ixtarex.Sequences.Scriptable, Ixtarex.Templates.TemplateIgnore(true)]
        public float Time { [MethodImpl( MethodImplOptions.NoInlining )] set { Play(value); } }

        /// <summary>
        /// Maps a 0..1 value onto the current range, for example begin 2, end 6 and value 0.5 give
        /// Play(4); values outside 0..1 are not clamped and seek outside the range.
        /// </summary>
        [Ixtarex.Sequences.Scriptable, Ixtarex.Templates.TemplateIgnore(true)]
        public float TimeRatio { [MethodImpl( MethodImplOptions.NoInlining )] set { Play(timeBegin + (timeEnd - timeBegin) * value); } }

        /// <summary>
        /// The accessors store handlers in private delegates so that BeginPlay and EndPlay can
        /// raise them directly.
        /// </summary>
        public event System.EventHandler CinematicStart {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { cinematicStart += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { cinematicStart -= value; }
        }

        public event System.EventHandler CinematicStop {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { cinematicStop += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { cinematicStop -= value; }
        }

        /// <summary>
        /// Assigning a cinematic runs RefreshCinematic at once, so its owner and default game
        /// objects are set before it is played.
        /// </summary>
        [Browsable(false)]
        public Ixtarex.Engine.Cinematic Cinematic { [MethodImpl( MethodImplOptions.NoInlining )] get { return cinematic; } [MethodImpl( MethodImplOptions.NoInlining )] set { cinematic = value; RefreshCinematic(); } }

        /// <summary>
        /// The clips of the cinematic, none without one.
        /// </summary>
        public System.Collections.Generic.List<Clip> Clips { get { return cinematic != null ? cinematic.Clips : new System.Collections.Generic.List<Clip>(); } }

        public bool IsPlaying { get { return isPlaying; } }

        /// <summary>
        /// Writes the range start directly; the next Play(string) overwrites it.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnore(true)]
        public float TimeBegin { [MethodImpl( MethodImplOptions.NoInlining )] set { timeBegin = value; } }

        [Ixtarex.Templates.TemplateIgnore(true)]
        public float TimeEnd { [MethodImpl( MethodImplOptions.NoInlining )] set { timeEnd = value; } }

        /// <summary>
        /// The current position, written only by Play(float); OnPlayAsync compares it with timeEnd.
        /// </summary>
        private float time;

        private float timeBegin;

        private float timeEnd;

        private bool isPlaying;

        private System.Action Replay;

        /// <summary>
        /// Holds "" while the whole cinematic plays, and OnStart turns that "" back into null.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnore(true)]
        public string CurrentClip { [MethodImpl( MethodImplOptions.NoInlining )] get { return currentClip; } [MethodImpl( MethodImplOptions.NoInlining )] private set { currentClip = value; } }

        [Ixtarex.Templates.TemplateIgnore(true)]
        public bool ShowTrajectories { [MethodImpl( MethodImplOptions.NoInlining )] set { } }

        public bool Loop { [MethodImpl( MethodImplOptions.NoInlining )] set { loop = value; } }

        public bool AutoPlay { [MethodImpl( MethodImplOptions.NoInlining )] set { autoPlay = value; } }

        private Ixtarex.Engine.Cinematic cinematic;

        private System.EventHandler cinematicStart;

        private System.EventHandler cinematicStop;

        [Browsable(false)]
        public string Data { [MethodImpl( MethodImplOptions.NoInlining )] set { } }

        private string currentClip = "";

        private bool showTrajectories = true;

        private bool loop = true;

        private bool autoPlay = true;

        private string data;

        /// <summary>
        /// The clip OnPlayAsync plays (the whole cinematic when null).
        /// </summary>
        [Ixtarex.Templates.TemplateIgnore(true)]
        public string ClipName { get; set; }

        /// <summary>
        /// The script context the cinematic answers to (the one a sequence block plays it from).
        /// </summary>
        [Browsable(false)]
        [Ixtarex.Templates.TemplateIgnore(true)]
        public Ixtarex.Sequences.IScriptContext EventContext { get; set; }

        /// <summary>
        /// True when the cinematic already answers to <paramref name="context"/>.
        /// </summary>
        public bool IsContainedInScriptSafely(Ixtarex.Sequences.IScriptContext context)
        {
            // A null EventContext never matches, not even a null context.
            return EventContext != null && EventContext == context;
        }

        /// <summary>
        /// Plays ClipName; the task ends when the cinematic stops: Completed at the clip's end,
        /// Cancelled when it was stopped before.
        /// </summary>
        public System.Threading.Tasks.Task<Ixtarex.Sequences.SequenceCallbackResult> OnPlayAsync()
        {
            // The handler is declared before it is assigned so that the lambda can unsubscribe
            // itself and run only once.
            var done = new System.Threading.Tasks.TaskCompletionSource<Ixtarex.Sequences.SequenceCallbackResult>();
            System.EventHandler onStop = null;
            onStop = (sender, e) =>
            {
                cinematicStop -= onStop;
                // With loop on, OnUpdate never stops on its own, so the task ends only through
                // Stop or OnStop; Stop(true) and a non-looping end set time to timeEnd and give
                // Completed, while Stop() in mid-clip gives Cancelled.
                done.TrySetResult(time >= timeEnd ? Ixtarex.Sequences.SequenceCallbackResult.Completed : Ixtarex.Sequences.SequenceCallbackResult.Cancelled);
            };
            cinematicStop += onStop;
            Play(ClipName);
            return done.Task;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CinematicComponent()
        {
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        protected override void OnCreate()
        {
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void PostResolveSourceNode()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            // Assigns owner and game objects before the first frame is pushed to the actor groups.
            RefreshCinematic();
            // An empty currentClip is passed as null so the whole cinematic plays.
            if (autoPlay)
                Play(currentClip == "" ? null : currentClip);
        }

        /// <summary>
        /// A playing cinematic moves on by the frame's time; at the end of its clip it loops or
        /// stops.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
            if (!isPlaying)
                return;
            time += World.DeltaTime.Seconds;
            // The range is half-open at its end, so reaching timeEnd exactly counts as finished.
            if (time >= timeEnd)
            {
                // Wrap example: begin 2, end 6 and time 7.5 give 2 + (5.5 % 4) = 3.5; when end is
                // not after begin, time snaps to begin.
                if (loop)
                    time = timeBegin + (timeEnd > timeBegin ? (time - timeBegin) % (timeEnd - timeBegin) : 0f);
                else
                {
                    // Moves exactly to the end before raising stop, so stop handlers see time >=
                    // timeEnd.
                    Play(timeEnd);
                    EndPlay();
                    return;
                }
            }
            Play(time);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
            // Stop handlers are raised only for a cinematic that is still playing, so they do not
            // fire twice.
            if (isPlaying)
                EndPlay();
        }

        /// <summary>
        /// Plays the named clip, or the whole cinematic when no name is given.
        /// </summary>
        [Ixtarex.Sequences.Scriptable]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Play(string clipName = null)
        {
            // An unknown name leaves clip null and falls back to the whole cinematic; with
            // duplicate names Find takes the first; with no cinematic the range becomes 0..0 and
            // the next OnUpdate ends it.
            Clip clip = clipName == null ? null : Clips.Find(c => c.Name == clipName);
            CurrentClip = clip != null ? clip.Name : "";
            timeBegin = clip != null ? clip.TimeBegin : (cinematic != null ? cinematic.TimeBegin : 0f);
            timeEnd = clip != null ? clip.TimeEnd : (cinematic != null ? cinematic.TimeEnd : 0f);
            BeginPlay();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BeginPlay()
        {
            // Calling Play while already playing restarts from timeBegin and raises start again
            // without a stop in between.
            isPlaying = true;
            Play(timeBegin);
            // Start handlers run after the actor groups have been moved to the first frame.
            cinematicStart?.Invoke(this, System.EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EndPlay()
        {
            isPlaying = false;
            cinematicStop?.Invoke(this, System.EventArgs.Empty);
        }

        [Ixtarex.Sequences.Scriptable]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Stop(bool skipToEndOfClip = false)
        {
            // Skipping seeks to the end even when nothing is playing, but the stop event is raised
            // only when playback was active.
            if (skipToEndOfClip)
                Play(timeEnd);
            if (isPlaying)
                EndPlay();
        }

        /// <summary>
        /// Puts every actor group of the cinematic at time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Play(float time)
        {            
            // The time is stored even without a cinematic, so OnUpdate keeps advancing and can
            // still reach the end.
            this.time = time;
            if (cinematic == null)
                return;
            foreach (ActorGroup actorGroup in cinematic.ActorGroups)
                actorGroup.Play(time);
        }

        /// <summary>
        /// The cinematic belongs to this component; its actor groups without an object play on this
        /// component's object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshCinematic()
        {
            if (cinematic == null)
                return;
            // Groups that already have an object keep it; only those without one get this
            // component's GameObject.
            cinematic.Owner = this;
            foreach (ActorGroup actorGroup in cinematic.ActorGroups)
            {
                if (actorGroup.GameObject == null)
                    actorGroup.GameObject = GameObject;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
         void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
    }

    /// <summary>
    /// Adds no playback behaviour to CinematicComponent.
    /// </summary>
    [Component("Sub Cinematuc", true)]
    public class SubCinematicComponent : CinematicComponent, Ixtarex.Aspects.IFastAccess
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SubCinematicComponent()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
    }
}
