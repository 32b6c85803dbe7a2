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

            TreeEvent morphemeEvent = e.@event;

            if (morphemeEvent.GetType() == typeof(TreeEventDiscreteTrigger))
            {
                foreach (VFXByEvent vfxsByEvent in vfxsByEvents[eventLabel])
                {
                    // The event's spawned list, element, awakened state and role are passed in, so
                    // Init must run before the first trigger for these values to apply.
                    var vfxGO = vfxsByEvent.SpawnExternal(GameObject, false, spawnedVFXsByEvent[eventLabel], element, awakened, characterRole, vfxsByEvent.WorldSpace);

                    SetupVFXByEvent(vfxsByEvent, vfxGO);

                    if (e.@event.GetType() == typeof(TreeEventDiscreteTriggerRise))
                    {
                        var time = ((TreeEventDiscreteTriggerRise)e.@event).delay_time;

                        // A rise delay in [0, 0.01) counts as none and the effect is kept. Any
                        // other delay, including a negative one, schedules a delayed destroy.
                        if (time >= 0.0f && time < 0.01f)
                            continue;

                        vfxGO.AsyncAction(ct =>
                        {
                            vfxGO.DestroyDelayed(time);
                            return Task.FromResult(0);
                        });
                    }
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

        protected void AddVFXToMonitor(GameObject go)
        {
            go.EventPropertyChanged += VFXGameObjectChanged;
        }

        private void VFXGameObjectChanged(object sender, EventArgs e)
        {
            // A property change on a monitored effect unspawns everything only while this
            // component is itself being destroyed.
            if (IsBeingDestroyed)
             UnspawnVFXs();
        }

        private void AssignSpawnVFXsCall(SkillMarkerComponent x)
        {
            x.SpawnVFXsCall = SpawnVFXs;
        }
    }
}
