namespace Game
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.Sequences;
    using Ixtarex.Util;

    /// <summary>
    /// Spawns effects on animation events and records them per event. It also hands SpawnVFXs to
    /// the skill markers under the parent as their spawn callback.
    /// </summary>
    abstract class CharacterVFXComponent : CharacterFXComponent, ICharacterVFXComponent
    {
        public class VFX
        {
            private string vfxPath;
            [FileName("*.tx", "*.*")]
            public string VFXPath
            {
                set { vfxPath = value; }
            }

            private bool useAutomaticTemplateSelectionByElement;
            public bool UseAutomaticTemplateSelectionByElement
            {
                set { useAutomaticTemplateSelectionByElement = value; }
            }

            private bool useAutomaticAwakenedTemplateSelection;
            public bool UseAutomaticAwakenedTemplateSelection
            {
                set { useAutomaticAwakenedTemplateSelection = value; }
            }

            /// <summary>
            /// Spawns the effect's template under the owner (or at the owner's pose under the
            /// level's root when worldSpace) and records it in spawned; null when the template is
            /// not in the data paths. The element, awakened state and role are those the
            /// character's FX were initialised with (Init).
            /// </summary>
            public GameObject SpawnExternal(GameObject owner, bool pooled, List<GameObject> spawned, Element element, bool awakened, CharacterRole? role, bool worldSpace)
            {
                string file = vfxPath == null ? null : GameApplication.FindDataFile(vfxPath);
                if (file == null)
                    return null;

                Ixtarex.Templates.TObject template;
                using (var stream = System.IO.File.OpenRead(file))
                    template = World.ReadTemplate(stream, file);
                GameObject vfx = owner.World.Instantiate(template, worldSpace ? owner.World.Root : owner);
                if (worldSpace)
                {
                    vfx.WorldPosition = owner.WorldPosition;
                    vfx.WorldRotation = owner.WorldRotation;
                }
                spawned.Add(vfx);
                return vfx;
            }
        }

        public class VFXByEvent : VFX
        {
            private string eventName;
            public string EventName
            {
                get { return eventName; }
                set { eventName = value; }
            }

            private bool worldSpace;
            public bool WorldSpace
            {
                get { return worldSpace; }
                set { worldSpace = value; }
            }

            /// <summary>
            /// The effect plays on the character's footsteps, whatever the event.
            /// </summary>
            public bool PlayOnFootStep { get; set; }

            /// <summary>
            /// The effect plays when its event is entered, not on its other triggers.
            /// </summary>
            public bool PlayOnEnter { get; set; }

            /// <summary>
            /// The effect's tags (e.g. "lowend_remove": dropped on low-end devices).
            /// </summary>
            public List<string> tags { get; set; } = new List<string>();

            /// <summary>
            /// Spawns the effect on the owner (or at its pose in world space), unless cancelled.
            /// </summary>
            public GameObject Play(GameObject owner, System.Threading.CancellationToken ct)
            {
                if (ct.IsCancellationRequested)
                    return null;
                return SpawnExternal(owner, false, new List<GameObject>(), Element.Count, false, null, WorldSpace);
            }
        }

        private string missingVFXPath;
        [FileName(".tx", "*.*")]
        public string MissingVFXPath
        {
            set { missingVFXPath = value; }
        }

        private Dictionary<string, VFXByEvent[]> vfxsByEvents;

        private List<GameObject> spawnedVFXs;
        private Dictionary<string, List<GameObject>> spawnedVFXsByEvent;

        protected Element element;

        protected bool awakened;

        protected CharacterRole? characterRole;

        protected abstract IEnumerable<VFXByEvent> GetVFXByEvents();

        protected abstract Task SpawnVFXs(CancellationToken ct);

        public override void OnStart()
        {
            // A null source gives an empty map. spawnedVFXsByEvent gets one list per key, so
            // indexing it with any label that passed the vfxsByEvents check is always valid.
            vfxsByEvents = GetVFXByEvents()?.GroupBy(x => x.EventName).ToDictionary(x => x.Key, x => x.ToArray()) ?? new Dictionary<string, VFXByEvent[]>();
            spawnedVFXs = new List<GameObject>();
            spawnedVFXsByEvent = vfxsByEvents.ToDictionary(x => x.Key, x => new List<GameObject>());

            // ToList takes a snapshot of the markers present at start. Markers added later are not
            // assigned the callback.
            var skillMarkers = GameObject.Parent.GetComponentsInChildren<SkillMarkerComponent>();
            skillMarkers.ToList().ForEach(AssignSpawnVFXsCall);

            base.OnStart();
        }

        public override void OnStop()
        {
            // On stop, only effects spawned for these two event names are destroyed.
            DestroyVFXForEvent("Play_End");
            DestroyVFXForEvent("Play_Starter_End");
        }

        protected override void OnMorphemeDiscreteEvent(object sender, MorphemeEventArgs e)
        {
            string eventLabel = e.EventName;

            if (vfxsByEvents == null || !vfxsByEvents.ContainsKey(eventLabel))
                return;

            // Morpheme raises only discrete triggers here (duration events are not raised).
            {
                foreach (VFXByEvent vfxsByEvent in vfxsByEvents[eventLabel])
                {
                    // The event's spawned list, element, awakened state and role are passed in, so
                    // Init must run before the first trigger for these values to apply.
                    var vfxGO = vfxsByEvent.SpawnExternal(GameObject, false, spawnedVFXsByEvent[eventLabel], element, awakened, characterRole, vfxsByEvent.WorldSpace);

                    SetupVFXByEvent(vfxsByEvent, vfxGO);
                }
            }
        }

        public void DestroyVFXForEvent(string eventName)
        {
            if (vfxsByEvents == null || !vfxsByEvents.ContainsKey(eventName))
                return;

            foreach (GameObject vfxGo in spawnedVFXsByEvent[eventName])
                vfxGo.Destroy();
        }

        /// <summary>
        /// Stores the values that later spawns pass to SpawnExternal.
        /// </summary>
        public void Init(FXContext context, Element newElement, bool newAwakened, CharacterRole? newCharacterRole = null)
        {
            element = newElement;
            awakened = newAwakened;
            characterRole = newCharacterRole;
        }

        /// <summary>
        /// Override hook for subclasses. A null spawn is not recorded in spawnedVFXs.
        /// </summary>
        protected virtual void SetupVFXByEvent(VFXByEvent vfxByEvent, GameObject vfxGO)
        {
            if (vfxGO == null)
                return;

            spawnedVFXs.Add(vfxGO);
        }

        protected virtual void UnspawnVFXs()
        {
            UnspawnVFXByEvent();
            spawnedVFXs.Clear();
        }

        private void UnspawnVFXByEvent()
        {
            if (vfxsByEvents == null)
                return;

            foreach (List<GameObject> vfxGOList in spawnedVFXsByEvent.Values)
            {
                if (vfxGOList != null)
                {
                    foreach (GameObject vfxGo in vfxGOList)
                        vfxGo.Destroy();
                }
            }
        }

        /// <summary>
        /// The element the effects are chosen by.
        /// </summary>
        public Element Element
        {
            get { return element; }
            set { element = value; }
        }

        /// <summary>
        /// Set by the template on the component that manages a character's effects, whose
        /// effects stay shown on the UI layer where the others are hidden.
        /// </summary>
        public bool IsVFXManager { get; set; }

        /// <summary>
        /// Puts the meshes of the effects spawned so far on that render layer.
        /// </summary>
        public void SetLayerMask(World.RenderLayer layer)
        {
            foreach (MeshComponent mesh in spawnedVFXs.Where(vfx => vfx != null).SelectMany(vfx => vfx.GetComponentsInChildren<MeshComponent>(true)))
                mesh.RenderLayer = new RenderLayer((int)layer);
        }

        protected void AddVFXToMonitor(GameObject go)
        {
            go.Changed += VFXGameObjectChanged;
        }

        private void VFXGameObjectChanged(object sender, EventArgs e)
        {
            // A property change on a monitored effect unspawns everything only while this
            // component is itself being destroyed.
            if (Destroyed)
             UnspawnVFXs();
        }

        private void AssignSpawnVFXsCall(SkillMarkerComponent x)
        {
            x.SpawnVFXsCall = SpawnVFXs;
        }
    }
}
