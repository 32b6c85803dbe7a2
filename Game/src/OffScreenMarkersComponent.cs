/*
 * Tracks one marker per source game object and tells the UI where each should appear at the edge
 * of the main camera's view. AddMarker, UpdateMarker and RemoveMarker maintain the dictionary;
 * each OnUpdate projects every source through the camera, decides whether its marker shows, clamps
 * its position into the view and notifies through UpdateOffScreenMarker only when that state
 * changed. RemoveMarker notifies through RemoveOffScreenMarker, and OnStop removes every marker
 * that way. Adding a marker sends no notice; the first one comes from the next OnUpdate that finds
 * the source off-screen.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
    [KeepInHeadlessMode(false)]
    [Component("UI/OffScreenMarkers", false)]
    public class OffScreenMarkersComponent : Component, IFastAccess
    {
        /// <summary>
        /// Signature of the UI callback: the source object and its marker, whose Visible and
        /// ScreenPosition hold the latest state.
        /// </summary>
        public delegate void UpdateOffScreenMarkerDelegate(GameObject id, OffscreenMarker data);

        /// <summary>
        /// Per-source state; its setters are internal, so code outside the assembly can read a
        /// marker handed to a callback but not change it.
        /// </summary>
        public class OffscreenMarker
        {
            private OffscreenMarkerType type;
            private OffscreenMarkerHealthDescription healthDescription;
            private bool visible;
            private string imagePath;
            private Vector2 screenPosition;
            private object data;
            private bool forceUpdate;
            private CharacterComponent character;

            public OffscreenMarkerType Type { get { return type; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { type = value; } }
            public OffscreenMarkerHealthDescription HealthDescription { get { return healthDescription; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { healthDescription = value; } }
            public bool Visible { get { return visible; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { visible = value; } }
            public string ImagePath { get { return imagePath; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { imagePath = value; } }
            public Vector2 ScreenPosition { get { return screenPosition; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { screenPosition = value; } }
            public object Data { get { return data; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { data = value; } }
            /// <summary>
            /// Write-only: this class never reads the value back.
            /// </summary>
            internal bool ForceUpdate { [MethodImpl(MethodImplOptions.NoInlining)] set { forceUpdate = value; } }
            internal CharacterComponent Character { [MethodImpl(MethodImplOptions.NoInlining)] set { character = value; } }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public OffscreenMarker()
            { }
        }

        /// <summary>
        /// Keyed by source object, so a source has at most one marker and adding again replaces it.
        /// </summary>
        private Dictionary<GameObject, OffscreenMarker> offscreenMarkers;
        /// <summary>
        /// A public delegate field: assigning with = replaces every earlier subscriber, while +=
        /// adds one.
        /// </summary>
        public UpdateOffScreenMarkerDelegate UpdateOffScreenMarker;

        public delegate void RemoveOffScreenMarkerDelegate(GameObject id);

        public RemoveOffScreenMarkerDelegate RemoveOffScreenMarker;

        /// <summary>
        /// The faction whose characters' markers it shows (set by the faction's HUD interface).
        /// </summary>
        public FactionComponent Faction { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OffScreenMarkersComponent()
        {
            offscreenMarkers = new Dictionary<GameObject, OffscreenMarker>();
        }

        /// <summary>
        /// A marker shows while its source is outside the main camera's view, at the view's edge
        /// toward it (ScreenPosition, as ratios of the view from its top left); the UI hears when
        /// it shows, moves or hides through UpdateOffScreenMarker.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
            // Without a main camera the frame is skipped and every marker keeps its last state and
            // position.
            CameraComponent camera = World.MainCamera;
            if (camera == null)
                return;
            // The loop changes markers' properties but never adds or removes keys, so enumerating
            // the dictionary directly does not throw.
            foreach (var pair in offscreenMarkers)
            {
                OffscreenMarker marker = pair.Value;
                Vector2 ratio;
                // The returned flag is what the code treats as "in front"; when it is false the
                // ratio is mirrored below before clamping.
                bool inFront = camera.WorldToScreenRatio(pair.Key.WorldPosition, out ratio);
                // True means the marker shows: the source is behind the camera or outside the 0..1
                // range on either axis; e.g. a ratio of (1.3, 0.5) in front gives true.
                bool visible = !inFront || ratio.X < 0f || ratio.X > 1f || ratio.Y < 0f || ratio.Y > 1f;
                // Behind the camera the point shows mirrored: its edge is the opposite one.
                if (!inFront)
                    ratio = new Vector2(1f - ratio.X, 1f - ratio.Y);
                // Clamps each axis into 0..1, so the example (1.3, 0.5) becomes (1, 0.5), the
                // right edge at mid-height; a behind-camera ratio of (0.2, 0.7) was first mirrored
                // to (0.8, 0.3), which clamping leaves unchanged.
                var edge = new Vector2(System.Math.Clamp(ratio.X, 0f, 1f), System.Math.Clamp(ratio.Y, 0f, 1f));
                // Skips the callback when visibility is unchanged and the marker is either hidden,
                // where position does not matter, or still at exactly the same edge point; a newly
                // added marker starts hidden, so an on-screen source never triggers a notice.
                if (visible == marker.Visible && (!visible || edge == marker.ScreenPosition))
                    continue;
                marker.Visible = visible;
                marker.ScreenPosition = edge;
                // Null-conditional: with no subscriber the marker state is still updated.
                UpdateOffScreenMarker?.Invoke(pair.Key, marker);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
            // The keys are copied first because RemoveMarker deletes from the dictionary, which
            // would make enumerating the live key collection throw.
            foreach (GameObject source in new List<GameObject>(offscreenMarkers.Keys))
                RemoveMarker(source);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddMarker(GameObject source, OffscreenMarkerType type, OffscreenMarkerHealthDescription healthDescription, string imagePath, object data = null)
        {
            // The indexer replaces any marker already held for the source, resetting Visible to
            // false and sending no notice; the UI learns of the marker on the next OnUpdate that
            // finds it off-screen.
            offscreenMarkers[source] = new OffscreenMarker { Type = type, HealthDescription = healthDescription, ImagePath = imagePath, Data = data, Character = source.GetComponent<CharacterComponent>() };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveMarker(GameObject source)
        {
            // Remove returns false for an unknown source, so removing twice or removing a
            // never-added source notifies nothing.
            if (offscreenMarkers.Remove(source))
                RemoveOffScreenMarker?.Invoke(source);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateMarker(GameObject source, OffscreenMarkerType? type = null, OffscreenMarkerHealthDescription? healthDescription = null, string imagePath = null, object data = null)
        {
            OffscreenMarker marker;
            // An unknown source is ignored and nothing is sent.
            if (!offscreenMarkers.TryGetValue(source, out marker))
                return;
            if (type.HasValue)
                marker.Type = type.Value;
            if (healthDescription.HasValue)
                marker.HealthDescription = healthDescription.Value;
            // Null means "keep the current value", so this method cannot clear ImagePath or Data
            // back to null.
            if (imagePath != null)
                marker.ImagePath = imagePath;
            if (data != null)
                marker.Data = data;
            // Notifies even when every argument was null and nothing changed, which lets a caller
            // force a refresh of the UI.
            UpdateOffScreenMarker?.Invoke(source, marker);
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
