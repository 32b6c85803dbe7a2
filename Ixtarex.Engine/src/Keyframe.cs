/*
 * Holds the data that Track plays and orders: a time, a boxed value, a clip flag, the owning track
 * and links to the neighbouring keys. KeyframeInterpolable adds an interpolation mode, which Track
 * reads to decide whether a key snaps to its own value or eases toward the next key. A plain
 * Keyframe is always snapped.
 */
using System;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public partial class Keyframe
    {
        public Track Track { [MethodImpl(MethodImplOptions.NoInlining)] set { track = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return track; } }
        /// <summary>
        /// The neighbouring keyframes of the track, linked as the track inserts them.
        /// </summary>
        public Keyframe PreviousKeyframe { get; set; }
        public Keyframe NextKeyframe { get; set; }
        private Track track;
        public float TimeBegin { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public object Value;
        public bool IsClip { [MethodImpl(MethodImplOptions.NoInlining)] set { isClip = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return isClip; } }
        private bool isClip = false;

        /// <summary>
        /// Searches the track's list linearly. Gives -1 when Track is null or when the list does
        /// not hold this key.
        /// </summary>
        public int Index { [MethodImpl(MethodImplOptions.NoInlining)] get { return Track != null ? Track.Keyframes.IndexOf(this) : -1; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Keyframe()
        {
            Value = null;
        }

        /// <summary>
        /// Only records track. The key must still be put into Track.Keyframes, for example with
        /// InsertKeyframe, before Index or playback sees it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Keyframe(Track track, float timeBegin, object value, bool isClip = false)
        {
            Track = track;
            TimeBegin = timeBegin;
            Value = value;
            IsClip = isClip;
        }

        /// <summary>
        /// Also copies the neighbour links, but the neighbours keep pointing at kf, not at the
        /// copy. A reference-type Value such as an array is shared with kf.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Keyframe(Keyframe kf)
        {
            Track = kf.Track;
            TimeBegin = kf.TimeBegin;
            Value = kf.Value;
            IsClip = kf.IsClip;
            PreviousKeyframe = kf.PreviousKeyframe;
            NextKeyframe = kf.NextKeyframe;
        }
    }

    public class KeyframeInterpolable : Keyframe
    {
        /// <summary>
        /// Defaults to Bezier_2nd, which Track treats as a snap to this key's value rather than a
        /// curve.
        /// </summary>
        protected KeyframeInterpolationMode interpolationMode = KeyframeInterpolationMode.Bezier_2nd;
        public KeyframeInterpolationMode InterpolationMode { [MethodImpl(MethodImplOptions.NoInlining)] set { interpolationMode = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return interpolationMode; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public KeyframeInterpolable(Track track, float timeBegin, object value)
            : base(track, timeBegin, value)
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public KeyframeInterpolable(KeyframeInterpolable keyframe)
            : base(keyframe)
        {
            interpolationMode = keyframe.InterpolationMode;
        }
    }
}
