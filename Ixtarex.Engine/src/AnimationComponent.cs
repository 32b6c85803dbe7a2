/*
 * Plays a list of animation tracks on the object it sits on, driven by the world's frame time.
 * OnUpdate turns each frame delta into a scaled step, and UpdateTracks passes that step to every
 * track. UpdateTracks then advances the shared playback position and handles reaching the end: it
 * wraps when the last track loops and finishes otherwise. The Start and Stop verbs toggle the
 * started flag, which decides both the size of the step and the branch UpdateTracks takes. OnStart
 * rewinds the position to 0.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Sequences;

namespace Ixtarex.Engine
{
    [Scriptable]
    [ComponentAttribute("Animation/Animation")]
    public class AnimationComponent : Component
    {
        #region Properties

        [TemplateIgnore]
        public Time Time { private get; set; }

        public float TimeSpeed { private get; set; }

        private bool started;
        /// <summary>
        /// Playback position in curve time; -1 marks a run that ended without looping, which sends
        /// UpdateTracks to its other branches.
        /// </summary>
        private float time;
        private List<AnimationTrack> tracks;
        [AllowNull(false)]
        public List<AnimationTrack> Tracks { private get { return tracks; } set { tracks = value; } }

        /// <summary>
        /// The object the component is on (its GameObject); its transform is brought up to date after the tracks ran.
        /// </summary>
        [Obsolete]
        private GameObject parent { get { return GameObject; } }

        #endregion

        #region Methods
        [Verb(ShowInContext = false)]
        public void Start()
        {
            started = true;
        }
        
        [Verb(ShowInContext = false)]
        public void Stop()
        {
            started = false;
            // After started is cleared, the accumulated position itself is passed as the step.
            UpdateTracks(new Time(time));
        }

        public override void OnStart()
        {
            time = 0;
        }

        public override void OnStop()
        {
        }

        /// <summary>
        /// In the editor, tracks advance only between the Start and Stop verbs.
        /// </summary>
        public override void OnEditorUpdate()
        {
            if (started)
            {
                OnUpdate();
            }
        }

        public override void OnUpdate()
        {
            Time time;
            if (this.Time == null)
            {
                this.Time = new Time();
            }
            // The clock follows the world's frame.
            this.Time = World.DeltaTime;

            if (started)
            {
                // Scaled step: for example, a 0.016 delta with TimeSpeed 0.5 gives 0.008. A zero
                // or negative TimeSpeed gives a step below the floor, which is raised to 0.0001.
                time = new Time((float)this.Time.DeltaTime * TimeSpeed);
                if (time.DeltaTime < 0.0001f)
                {
                    time = new Time(0.0001f);
                }
            }
            else
            {
                // When not started, the tracks still get a tiny step each frame.
                time = new Time(0.0001f);
            }

            UpdateTracks(time);
        }

        private void UpdateTracks(Time time)
        {
            // A position of 0 or more means the run is still playing.
            if (this.time >= 0)
            {
                foreach (var track in Tracks)
                {
                    track.Update(this, new Time(time.DeltaTime));
                }

                // The last track's curve alone sets the length, so Tracks needs at least one
                // entry.
                var lastTrack = Tracks[Tracks.Count - 1];
                var duration = lastTrack.Curve.Duration;
                this.time += time.DeltaTime;
                if (this.time > duration)
                {
                    if (lastTrack.Loop)
                    {
                        // Wrap example: duration 2 and position 5.5 give count 2 and a wrapped
                        // position of 1.5, and each track is passed -1.5.
                        var count = (float)Math.Floor(this.time / (float)duration);
                        var originalTime = this.time - ((float)(double)duration * count);
                        foreach (var track in Tracks)
                        {
                            track.Update(this, new Time(-originalTime));
                        }

                        this.time = originalTime;
                    }
                    else
                    {
                        foreach (var track in Tracks)
                        {
                            // Each track gets the overshoot past the end, and then the position is
                            // set to -1.
                            track.Update(this, new Time(this.time - (float)(double)duration));
                        }

                        this.time = -1;
                    }
                }
            }
            else if (started)
            {
                foreach (var track in Tracks)
                {
                    track.Update(this, new Time(time.DeltaTime));
                }

                // Started with a negative position: the position moves forward by the step, for
                // example -1 to -0.5 with a 0.5 step, and is held at the duration.
                var duration = Tracks[Tracks.Count - 1].Curve.Duration;
                this.time += time.DeltaTime;
                if (this.time > duration)
                {
                    this.time = duration;
                }
            }
            else
            {
                foreach (var track in Tracks)
                {
                    // Each track is passed the negated position, for example 1 for -1, and the
                    // position is reset to -1.
                    track.Update(this, new Time(-this.time));
                }

                this.time = -1;
            }

            #pragma warning disable 612
            // Update or transforms
            if (parent != null)
            {
                parent.ForceTransformChanged();
            }
            #pragma warning restore 612
        }
  
        [Verb]
        public void AddAutoKey()
        {
            foreach (var track in Tracks)
            {
                // Each track gets the stored world frame time, which OnUpdate sets from the world
                // each frame.
                track.AddAutoKey(this, Time);
            }
        }

        #endregion

    }
}
