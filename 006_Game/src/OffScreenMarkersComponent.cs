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
        public delegate void UpdateOffScreenMarkerDelegate(GameObject id, OffscreenMarker data);

        /// <summary>
        /// A marker's setters are internal, so only code in this assembly can change it. Other code
        /// can read Type, Visible, ImagePath, ScreenPosition and Data, but never ForceUpdate or
        /// Character, which are write-only.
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
            internal bool ForceUpdate { [MethodImpl(MethodImplOptions.NoInlining)] set { forceUpdate = value; } }
            internal CharacterComponent Character { [MethodImpl(MethodImplOptions.NoInlining)] set { character = value; } }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public OffscreenMarker()
            { }
        }

        /// <summary>
        /// Keyed by the source GameObject, so there is at most one marker for each source object.
        /// </summary>
        private Dictionary<GameObject, OffscreenMarker> offscreenMarkers;
        /// <summary>
        /// These delegates are public fields, not events. Assigning one with = replaces every
        /// handler added before it, and any code holding the component can invoke it directly.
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
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddMarker(GameObject source, OffscreenMarkerType type, OffscreenMarkerHealthDescription healthDescription, string imagePath, object data = null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveMarker(GameObject source)
        {
        }

        /// <summary>
        /// type and healthDescription are nullable so that every argument after source can be left
        /// out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateMarker(GameObject source, OffscreenMarkerType? type = null, OffscreenMarkerHealthDescription? healthDescription = null, string imagePath = null, object data = null)
        {
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
