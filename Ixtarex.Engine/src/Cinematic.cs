/*
 * Models a timeline: a Cinematic owns clips and actor groups, each actor group ties one GameObject
 * to a list of tracks, and each track holds keyframes that set one property path on that object.
 * Playback runs from the top down. ActorGroup.Play passes the time to every track, and Track.Play
 * applies snapping keys first and eased keys second. Both passes write through a PropertyReference
 * that is built on first use. Cinematic also has change events, raised through its public On
 * methods. These classes never call the On methods themselves, and EnableRaiseEvent turns all of
 * them off at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    #region ActorGroup

    /// <summary>
    /// Ties one GameObject to the tracks that animate it. Tracks reach the object through this
    /// group's GameObject when they build their PropertyReference.
    /// </summary>
    public class ActorGroup
    {
        /// <summary>
        /// Neither constructor sets this, so it stays null unless assigned from outside.
        /// </summary>
        public string GameObjectPath = null;
        /// <summary>
        /// The owning Cinematic; only the second constructor or a subclass sets it.
        /// </summary>
        public Cinematic Cinematic { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] protected set; }
        private GameObject gameObject = null;
        /// <summary>
        /// Tracks read this only while their Property is still null. Assigning a new GameObject
        /// after playback has started does not retarget tracks that already cached a
        /// PropertyReference.
        /// </summary>
        public GameObject GameObject { [MethodImpl(MethodImplOptions.NoInlining)] get { return gameObject; } [MethodImpl(MethodImplOptions.NoInlining)] set { gameObject = value; } }
        public List<Track> Tracks { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] protected set; }

        /// <summary>
        /// Leaves Tracks and Cinematic null, so Play throws a NullReferenceException until a
        /// subclass sets Tracks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActorGroup()
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActorGroup(Cinematic cinematic, GameObject gameObject = null)
        {
            Cinematic = cinematic;
            GameObject = gameObject;
            Tracks = new List<Track>();
        }

        /// <summary>
        /// Tracks play in list order. If two tracks write the same property on the same object, the
        /// later one in Tracks overwrites the earlier.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Play(float time)
        {
            foreach (Track track in Tracks)
                track.Play(time);
        }
    }
    #endregion

    #region Cinematic

    /// <summary>
    /// Root of the timeline data and the hub for its change events.
    /// </summary>
    public class Cinematic
    {
        /// <summary>
        /// Default span is 0 to 10. Track playback here never reads these bounds, so keys outside
        /// them still play when given such a time.
        /// </summary>
        public float TimeBegin = 0;
        public float TimeEnd = 10;

        /// <summary>
        /// Kept apart from the actor groups; no playback code here reads this list.
        /// </summary>
        public List<Clip> Clips = new List<Clip>();
        public List<ActorGroup> ActorGroups = new List<ActorGroup>();

        /// <summary>
        /// Deferred LINQ queries: each enumeration walks the current ActorGroups and Tracks lists
        /// again, so results follow later edits. Changing those lists while enumerating makes the
        /// List enumerator throw InvalidOperationException, and a group whose Tracks is null throws
        /// NullReferenceException.
        /// </summary>
        public IEnumerable<Track> AllTracks { [MethodImpl(MethodImplOptions.NoInlining)] get { return from ac in ActorGroups from track in ac.Tracks select track; } }
        public IEnumerable<Keyframe> AllKeyframes { [MethodImpl(MethodImplOptions.NoInlining)] get { return from track in AllTracks from keyframe in track.Keyframes select keyframe; } }

        public CinematicComponent Owner = null;

        /// <summary>
        /// When false, every On method returns without calling handlers, so events are dropped
        /// rather than queued for later.
        /// </summary>
        public bool EnableRaiseEvent = true;

        #region Events
        /// <summary>
        /// Each event stores its handlers in its own private delegate field, and the matching On
        /// method passes that field to RaiseEvent.
        /// </summary>
        public event EventHandler<CinematicEvent<ActorGroup>> ActorGroupAdded { [MethodImpl(MethodImplOptions.NoInlining)] add { actorGroupAdded += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { actorGroupAdded -= value; } }
        private EventHandler<CinematicEvent<ActorGroup>> actorGroupAdded;

        public event EventHandler<CinematicEvent<ActorGroup>> ActorGroupRemoved { [MethodImpl(MethodImplOptions.NoInlining)] add { actorGroupRemoved += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { actorGroupRemoved -= value; } }
        private EventHandler<CinematicEvent<ActorGroup>> actorGroupRemoved;

        public event EventHandler<CinematicEvent<ActorGroup>> ActorGroupChanged { [MethodImpl(MethodImplOptions.NoInlining)] add { actorGroupChanged += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { actorGroupChanged -= value; } }
        private EventHandler<CinematicEvent<ActorGroup>> actorGroupChanged;

        public event EventHandler<CinematicEvent<Track>> TrackAdded { [MethodImpl(MethodImplOptions.NoInlining)] add { trackAdded += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { trackAdded -= value; } }
        private EventHandler<CinematicEvent<Track>> trackAdded;

        public event EventHandler<CinematicEvent<Track>> TrackRemoved { [MethodImpl(MethodImplOptions.NoInlining)] add { trackRemoved += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { trackRemoved -= value; } }
        private EventHandler<CinematicEvent<Track>> trackRemoved;

        public event EventHandler<CinematicEvent<Keyframe>> KeyframeAdded { [MethodImpl(MethodImplOptions.NoInlining)] add { keyframeAdded += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { keyframeAdded -= value; } }
        private EventHandler<CinematicEvent<Keyframe>> keyframeAdded;

        public event EventHandler<CinematicEvent<Keyframe>> KeyframeRemoved { [MethodImpl(MethodImplOptions.NoInlining)] add { keyframeRemoved += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { keyframeRemoved -= value; } }
        private EventHandler<CinematicEvent<Keyframe>> keyframeRemoved;

        /// <summary>
        /// Raised by OnKeyframeModified; no method carries this event's own name.
        /// </summary>
        public event EventHandler<CinematicEvent<Keyframe>> KeyframeMoved { [MethodImpl(MethodImplOptions.NoInlining)] add { keyframeMoved += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { keyframeMoved -= value; } }
        private EventHandler<CinematicEvent<Keyframe>> keyframeMoved;

        public event EventHandler<CinematicEvent<Clip>> ClipAdded { [MethodImpl(MethodImplOptions.NoInlining)] add { clipAdded += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { clipAdded -= value; } }
        private EventHandler<CinematicEvent<Clip>> clipAdded;

        public event EventHandler<CinematicEvent<Clip>> ClipRemoved { [MethodImpl(MethodImplOptions.NoInlining)] add { clipRemoved += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { clipRemoved -= value; } }
        private EventHandler<CinematicEvent<Clip>> clipRemoved;

        public event EventHandler<CinematicEvent<Clip>> ClipModified { [MethodImpl(MethodImplOptions.NoInlining)] add { clipModified += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { clipModified -= value; } }
        private EventHandler<CinematicEvent<Clip>> clipModified;

        /// <summary>
        /// Handlers run synchronously, in subscription order, on the caller's thread. A null
        /// delegate means no subscribers, so nothing happens. An exception in one handler stops the
        /// later handlers and reaches the caller of the On method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RaiseEvent<TEventArgs>(EventHandler<TEventArgs> eventHandler, object source, TEventArgs e)
        {
            if (eventHandler != null)
                eventHandler(source, e);
        }

        /// <summary>
        /// Handlers get source exactly as the caller passes it, so the sender they see is not
        /// necessarily this Cinematic.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnActorGroupAdded(object source, CinematicEvent<ActorGroup> e) { if (EnableRaiseEvent) RaiseEvent(actorGroupAdded, source, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnActorGroupRemoved(object source, CinematicEvent<ActorGroup> e) { if (EnableRaiseEvent) RaiseEvent(actorGroupRemoved, source, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnActorGroupChanged(object source, CinematicEvent<ActorGroup> e) { if (EnableRaiseEvent) RaiseEvent(actorGroupChanged, source, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnTrackAdded(object source, CinematicEvent<Track> e) { if (EnableRaiseEvent) RaiseEvent(trackAdded, source, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnTrackRemoved(object source, CinematicEvent<Track> e) { if (EnableRaiseEvent) RaiseEvent(trackRemoved, source, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnKeyframeAdded(object source, CinematicEvent<Keyframe> e) { if (EnableRaiseEvent) RaiseEvent(keyframeAdded, source, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnKeyframeRemoved(object source, CinematicEvent<Keyframe> e) { if (EnableRaiseEvent) RaiseEvent(keyframeRemoved, source, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnKeyframeModified(object source, CinematicEvent<Keyframe> e) { if (EnableRaiseEvent) RaiseEvent(keyframeMoved, source, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnClipAdded(object source, CinematicEvent<Clip> e) { if (EnableRaiseEvent) RaiseEvent(clipAdded, source, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnClipRemoved(object source, CinematicEvent<Clip> e) { if (EnableRaiseEvent) RaiseEvent(clipRemoved, source, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnClipModified(object source, CinematicEvent<Clip> e) { if (EnableRaiseEvent) RaiseEvent(clipModified, source, e); }
        #endregion
    }
    #endregion

    #region Clip

    /// <summary>
    /// A named time span, kept as plain data with no link to tracks or keyframes.
    /// </summary>
    public class Clip
    {
        public string Name;
        public float TimeBegin;
        public float TimeEnd;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Clip()
        {
        }

        /// <summary>
        /// Copies field by field. Name is an immutable string, so changing the copy never affects
        /// the source clip.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Clip(Clip clip)
        {
            Name = clip.Name;
            TimeBegin = clip.TimeBegin;
            TimeEnd = clip.TimeEnd;
        }
    }
    #endregion

    #region Event
    /// <summary>
    /// Payload for the Cinematic events: the affected item, its index and whether views should
    /// refresh. The setters are protected, so the values are fixed at construction unless a
    /// subclass changes them.
    /// </summary>
    public class CinematicEvent<T> : EventArgs
    {
        public T Item { [MethodImpl(MethodImplOptions.NoInlining)] protected set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public int Index { [MethodImpl(MethodImplOptions.NoInlining)] protected set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public bool UpdateView { [MethodImpl(MethodImplOptions.NoInlining)] protected set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// updateView defaults to true. index is stored as given and is not checked against any
        /// list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CinematicEvent(T item, int index, bool updateView = true)
        {
            Item = item;
            Index = index;
            UpdateView = updateView;
        }
    }

    #endregion

    #region Track
    /// <summary>
    /// Animates one property path on its actor group's GameObject from a time-ordered list of
    /// keyframes. InsertKeyframe also links each key to its neighbours in both directions.
    /// </summary>
    public class Track
    {
        /// <summary>
        /// Path strings handed to PropertyReference. PlayNonInterpolableAt also scans PropertyPath
        /// for materials[n]. and meshes[n]. segments.
        /// </summary>
        public string PropertyPath = "";
        public string SubPropertyPath = "";

        public ActorGroup ActorGroup { [MethodImpl(MethodImplOptions.NoInlining)] protected set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public List<Keyframe> Keyframes { [MethodImpl(MethodImplOptions.NoInlining)] protected set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// Built from ActorGroup.GameObject and the two paths on the first write, then reused.
        /// Setting it to null forces a rebuild on the next write.
        /// </summary>
        public PropertyReference Property { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// Never assigned by this class. While it is null, easing writes the plain curve between
        /// the two keys.
        /// </summary>
        public PropertyReference SubProperty { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// The last key applied. PlayNonInterpolableAt sets it on a match, and the Bezier_3rd
        /// branch sets it before easing.
        /// </summary>
        public Keyframe CurrentKeyframe = null;
        /// <summary>
        /// A single easing curve shared by every interpolation on this track, with its control
        /// points fixed here.
        /// </summary>
        CubicBezier cubicBezier = new CubicBezier(0.42f, 0f, 0.58f, 1f);
        /// <summary>
        /// Leaves ActorGroup and Keyframes null, so any Play call then throws a
        /// NullReferenceException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Track()
        {
        }

        /// <summary>
        /// Does not add itself to actorGroup.Tracks. The caller must do that before ActorGroup.Play
        /// can reach this track.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Track(ActorGroup actorGroup)
        {
            ActorGroup = actorGroup;
            Keyframes = new List<Keyframe>();
        }

        /// <summary>
        /// The order matters: snapping keys are applied first and the easing pass second, so when
        /// both write, the eased value is the one that remains.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Play(float time)
        {
            PlayNonInterpolateOnly(time);
            PlayInterpolateOnly(time);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlayInterpolateOnly(float time)
        {
            // keyframeMin ends as the latest key at or before time, and keyframeMax as the
            // earliest key at or after it. Because the comparisons use <= and >=, the later entry
            // in the list wins ties on TimeBegin for both.
            Keyframe keyframeMin = null, keyframeMax = null;

            foreach (Keyframe keyframe in Keyframes)
            {
                if (keyframe.TimeBegin <= time && (keyframeMin == null || keyframeMin.TimeBegin <= keyframe.TimeBegin))
                    keyframeMin = keyframe;
                if (time <= keyframe.TimeBegin && (keyframeMax == null || keyframeMax.TimeBegin >= keyframe.TimeBegin))
                    keyframeMax = keyframe;
            }
            // Nothing is written before the first key, after the last key, or when time sits
            // exactly on a key, since min and max are then the same key. For example, with keys at
            // 2 and 6 and time 2, both end as the key at 2 and the method returns.
            if (keyframeMin == null) return;
            if (keyframeMax == null) return;
            if (keyframeMin == keyframeMax) return;
            KeyframeInterpolable keyframeMin1 = keyframeMin as KeyframeInterpolable;
            if (keyframeMin1 != null)
            {
                // Bezier_2nd and None keys only snap to their own value. A StepConstant key
                // matches neither branch and is left to PlayNonInterpolateOnly.
                if (keyframeMin1.InterpolationMode == KeyframeInterpolationMode.Bezier_2nd || keyframeMin1.InterpolationMode == KeyframeInterpolationMode.None)
                    PlayNonInterpolableAt(keyframeMin.TimeBegin);
                else if (keyframeMin1.InterpolationMode == KeyframeInterpolationMode.Bezier_3rd)
                {
                    CurrentKeyframe = keyframeMin1;
                    // The curve runs to the next non-clip key along the NextKeyframe links, which
                    // can differ from keyframeMax when clip keys lie between. If there is no link,
                    // or only clip keys follow, nothing is written.
                    Keyframe keyframeNext = keyframeMin.NextKeyframe;
                    while (keyframeNext != null && keyframeNext.IsClip)
                        keyframeNext = keyframeNext.NextKeyframe;
                    if (keyframeNext != null)
                    {
                        // Fraction of the way between the two keys: with keys at 2 and 6 and time
                        // 3, this gives (3 - 2) / (6 - 2) = 0.25.
                        float position = (time - keyframeMin.TimeBegin) / (keyframeNext.TimeBegin - keyframeMin.TimeBegin);
                        // Built here on first use only, from the GameObject assigned at that
                        // moment.
                        if (Property == null)
                            Property = new PropertyReference(ActorGroup.GameObject, PropertyPath, SubPropertyPath);

                        // Chooses by the property's current runtime type. The scalar branch
                        // unboxes both key values as float, and strings and booleans take the
                        // earlier key's value. Float and Angle arrays are eased element by
                        // element, in place, over the property array's own length, so both key
                        // arrays must be at least that long or an IndexOutOfRangeException
                        // follows. Any other type throws InvalidOperationException. With a
                        // SubProperty and a non-empty SubPropertyPath, the curve starts from the
                        // sub-property's current value, not from the earlier key.
                        if ((Property.Value is float || Property.Value is Angle) && (SubProperty == null || SubProperty.Value is float || SubProperty.Value is Angle))
                            Property.Value = SubProperty == null ? cubicBezier.Bezier((float)keyframeMin.Value, (float)keyframeNext.Value, position)
                                : cubicBezier.Bezier((SubPropertyPath == "" ? (float)keyframeMin.Value : (float)SubProperty.Value), (SubPropertyPath == "" ? (float)keyframeNext.Value : (float)keyframeNext.Value), position);
                        else if (Property.Value is string)
                            Property.Value = (string)keyframeMin.Value;
                        else if (Property.Value is Boolean)
                            Property.Value = (Boolean)keyframeMin.Value;
                        else if (Property.Value is float[])
                            for (var i = 0; i < (Property.Value as float[]).Length; i++)
                                (Property.Value as float[])[i] = cubicBezier.Bezier(((float[])keyframeMin.Value)[i], ((float[])keyframeNext.Value)[i], position);
                        else if (Property.Value is Angle[])
                            for (var i = 0; i < (Property.Value as Angle[]).Length; i++)
                                (Property.Value as Angle[])[i] = cubicBezier.Bezier(((Angle[])keyframeMin.Value)[i], ((Angle[])keyframeNext.Value)[i], position);
                        else
                            throw new InvalidOperationException();
                    }
                }
            }
            else
            {
                // Keys that are not KeyframeInterpolable snap to the earlier key's value.
                PlayNonInterpolableAt(keyframeMin.TimeBegin);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlayNonInterpolateOnly(float time)
        {
            // Bezier_2nd and StepConstant keys at or before time, and plain keys strictly before
            // it, compete for keyframeMin. The latest TimeBegin wins, and on ties the later entry
            // in the list wins.
            Keyframe keyframeMin = null, keyframeMax = null;
            foreach (Keyframe keyframe in Keyframes)
            {
                KeyframeInterpolable interpolable = keyframe as KeyframeInterpolable;
                if (interpolable != null)
                {
                    if (interpolable.InterpolationMode == KeyframeInterpolationMode.Bezier_2nd || interpolable.InterpolationMode == KeyframeInterpolationMode.StepConstant)
                    {
                        if (keyframe.TimeBegin <= time && (keyframeMin == null || keyframeMin.TimeBegin <= keyframe.TimeBegin))
                            keyframeMin = keyframe;

                    }
                }
                else
                {
                    if (keyframe.TimeBegin < time && (keyframeMin == null || keyframeMin.TimeBegin <= keyframe.TimeBegin))
                        keyframeMin = keyframe;
                    if (time <= keyframe.TimeBegin && (keyframeMax == null || keyframeMax.TimeBegin >= keyframe.TimeBegin))
                        keyframeMax = keyframe;
                }
            }

            if (keyframeMin == null)
                return;
            // A key exactly at time is skipped here even when it was chosen. With StepConstant
            // keys at 1 and 4, time 4 chooses the key at 4 and returns, while time 3 chooses the
            // key at 1 and applies it.
            if (time <= keyframeMin.TimeBegin)
                return;
            // A chosen Bezier_2nd key is not applied in this pass, because PlayInterpolateOnly
            // handles it. StepConstant keys and plain keys snap to their own value.
            if (keyframeMin is KeyframeInterpolable)
            {
                if ((keyframeMin as KeyframeInterpolable).InterpolationMode == KeyframeInterpolationMode.StepConstant)
                    PlayNonInterpolableAt(keyframeMin.TimeBegin);
            }
            else
            {
                PlayNonInterpolableAt(keyframeMin.TimeBegin);
            }
        }

        /// <summary>
        /// Finds the key by an exact TimeBegin match, so callers pass a key's own TimeBegin rather
        /// than the playback time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PlayNonInterpolableAt(float time)
        {
            // If the targeted material slot still holds the same object as RootModel.Materials,
            // the slot is first swapped for what Clone returns, before the value is written.
            if (PropertyPath.IndexOf("materials[") != -1)
            {
                int materialIndex = 0;
                // Skips the 10 characters of "materials[" and parses up to the first "].", so
                // "materials[2].color" gives 2. Without "]." the index stays 0, and a non-numeric
                // index makes int.Parse throw FormatException.
                string materialValue = PropertyPath.Substring(PropertyPath.IndexOf("materials[") + 10);
                if (materialValue.IndexOf("].") != -1)
                {
                    materialIndex = int.Parse(materialValue.Substring(0, materialValue.IndexOf("].")));
                }
                // An out-of-range index or an empty slot ends the call, and the keyframe value is
                // then not written at all.
                if (ActorGroup.GameObject.RenderableData.Materials.Length <= materialIndex)
                    return;
                Material material = ActorGroup.GameObject.RenderableData.Materials[materialIndex];
                if (material == null)
                    return;
                if (material == ActorGroup.GameObject.RenderableData.RootModel.Materials[materialIndex])
                    material = ActorGroup.GameObject.RenderableData.Materials[materialIndex] = ActorGroup.GameObject.RenderableData.RootModel.Materials[materialIndex].Clone(ActorGroup.GameObject.RenderableData.RootModel);
            }

            // Repeats the material steps for meshes, skipping the 7 characters of "meshes[", so
            // "meshes[0].visible" gives 0.
            if (PropertyPath.IndexOf("meshes[") != -1)
            {
                int meshIndex = 0;
                string meshValue = PropertyPath.Substring(PropertyPath.IndexOf("meshes[") + 7);
                if (meshValue.IndexOf("].") != -1)
                {
                    meshIndex = int.Parse(meshValue.Substring(0, meshValue.IndexOf("].")));
                }
                if (ActorGroup.GameObject.RenderableData.Meshes.Length <= meshIndex)
                    return;
                Mesh mesh = ActorGroup.GameObject.RenderableData.Meshes[meshIndex];
                if (mesh == null)
                    return;
                if (mesh == ActorGroup.GameObject.RenderableData.RootModel.Meshes[meshIndex])
                    mesh = ActorGroup.GameObject.RenderableData.Meshes[meshIndex] = mesh.Clone(ActorGroup.GameObject.RenderableData.RootModel);
            }

            // The first non-clip key whose TimeBegin equals time is applied. Clip keys are never
            // written to the property, and when no key matches, nothing is written.
            foreach (var kf in Keyframes)
            {
                if (kf.IsClip == true)
                {
                    continue;
                }
                if (kf.TimeBegin == time)
                {
                    CurrentKeyframe = kf;
                    if (Property == null)
                        Property = new PropertyReference(ActorGroup.GameObject, PropertyPath, SubPropertyPath);
                    // The stored value is assigned as it is, so an array value goes to the
                    // property by reference.
                    Property.Value = kf.Value;
                    return;
                }
            }
        }

        /// <summary>
        /// Keeps Keyframes ordered by TimeBegin, assuming the list is already ordered. A key at the
        /// same time is replaced, and kf takes over its previous and next links. Otherwise kf goes
        /// before the first later key, or at the end, linked with its neighbours. No events are
        /// raised here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void InsertKeyframe(Keyframe kf, float time, bool fixFirstKey = false)
        {
            kf.TimeBegin = time;
            // Times are compared with == on floats, so only an exact match counts as the same
            // time. The replaced key leaves the list but keeps its own previous and next
            // references.
            for (int i = 0; i < Keyframes.Count; i++)
            {
                if (Keyframes[i].TimeBegin == time)
                {
                    kf.PreviousKeyframe = Keyframes[i].PreviousKeyframe;
                    kf.NextKeyframe = Keyframes[i].NextKeyframe;

                    if (Keyframes[i].PreviousKeyframe != null)
                        Keyframes[i].PreviousKeyframe.NextKeyframe = kf;
                    if (Keyframes[i].NextKeyframe != null)
                        Keyframes[i].NextKeyframe.PreviousKeyframe = kf;
                    Keyframes[i] = kf;
                    return;
                }
                if (Keyframes[i].TimeBegin > time)
                {
                    // With fixFirstKey, a first key later than time is pulled back to time instead
                    // of kf going in front of it. The loop then goes on, and kf lands before the
                    // next later key or at the end. For keys at 2 and 5, inserting at 1 moves the
                    // key at 2 to 1 and places kf at index 1, also at time 1.
                    if (fixFirstKey && i == 0)
                        Keyframes[i].TimeBegin = time;
                    else
                    {
                        Keyframes.Insert(i, kf);
                        LinkKeyframeAt(i);
                        return;
                    }
                }
            }
            // Reached when the list is empty or when no key is later than time.
            Keyframes.Add(kf);
            LinkKeyframeAt(Keyframes.Count - 1);
        }

        /// <summary>
        /// Links the keyframe at index with its neighbours in the list, both ways.
        /// </summary>
        private void LinkKeyframeAt(int index)
        {
            Keyframe kf = Keyframes[index];
            // Inserting kf at index 1, between A and B, sets kf's previous to A and next to B, A's
            // next to kf, and B's previous to kf. At either end of the list, the missing side is
            // null.
            kf.PreviousKeyframe = index > 0 ? Keyframes[index - 1] : null;
            kf.NextKeyframe = index + 1 < Keyframes.Count ? Keyframes[index + 1] : null;
            if (kf.PreviousKeyframe != null)
                kf.PreviousKeyframe.NextKeyframe = kf;
            if (kf.NextKeyframe != null)
                kf.NextKeyframe.PreviousKeyframe = kf;
        }
    }
    #endregion
}
