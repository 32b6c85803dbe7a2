using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Templates;
using System.ComponentModel;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using System;

namespace Game
{
    [KeepInHeadlessMode(false)]
    [Component("Util/Menu Character VFX", false)]
    partial class MenuCharacterVFXComponent : CharacterVFXComponent
    {
        /// <summary>
        /// Write-only. It sets the WorldSpace flag every menu effect of this component spawns with.
        /// </summary>
        [TemplateIgnore(true)] public bool SpawnWorldSpaceVFX { set => WorldSpace = value; }

        private bool WorldSpace;

        /// <summary>
        /// Ends in "_vfx", so this event is routed to DiscreteVFXByEvent.
        /// </summary>
        public const string IdleBreakEventName = "idlebreak_vfx";

        public List<VFXByEvent> VFXByEvents
        {
            set => vfxByEvents = value;
        }

        private bool DisableVFX;
        /// <summary>
        /// Shared by every instance and read only when active is assigned, so toggling it does not
        /// change values already stored.
        /// </summary>
        public static bool DisablePermanentVFX;

        /// <summary>
        /// Shared by every instance: whether the menu characters show their effects (and play
        /// their sounds); on unless switched off.
        /// </summary>
        public static bool AreCharacterEffectsEnabled { get; set; } = true;

        /// <summary>
        /// The priority of the character's effects among the menu's, given by its room from the
        /// hero's element.
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// The priority of the effects of a hero of that element: the element's order.
        /// </summary>
        public static int GetPriorityOfElement(Element element)
        {
            return (int)element;
        }

        /// <summary>
        /// Gives the priority to every menu character effect component under the object.
        /// </summary>
        public static void SetPriorityForAttachedMenuCharacterVFXs(GameObject go, int priority)
        {
            foreach (MenuCharacterVFXComponent vfx in go.GetComponentsInChildren<MenuCharacterVFXComponent>(true))
                vfx.Priority = priority;
        }

        public delegate void OnMorphemeSpawnVFXDelegate(GameObject go);

        public OnMorphemeSpawnVFXDelegate OnMorphemeSpawnVFX;

        protected override CharacterFXComponent.FXContext Context => CharacterFXComponent.FXContext.Menu;

        #region fields
        // VFX that the component spawns. VFX are added using the provided events
        List<VFXByEvent> vfxByEvents = new List<VFXByEvent>();

        [FileName("*.tx", "*.*")]
        public List<MenuVFX> SpawnAnimationVFXs
        {
            get => spawnAnimationVFXs;
            set => spawnAnimationVFXs = value;
        }

        // Special VFX. These are spawned by the components. They are instant spawned, and unspawned when the game object is unspawned.
        private List<MenuVFX> spawnAnimationVFXs = new List<MenuVFX>();

        public List<PermanentVFX> PermanentVFXs
        {
            get => permanentVFXs;
            set => permanentVFXs = value;
        }

        private List<PermanentVFX> permanentVFXs = new List<PermanentVFX>();

        private CharacterAnimatorComponent characterAnimator;

        private bool wasInIsIdle = false;

        public class MenuVFX : VFX
        {
            public bool WorldSpace { get; set; }

            /// <summary>
            /// The effect spawned for this entry, or null while none is.
            /// </summary>
            [TemplateIgnore(true)]
            public GameObject vfx;
        }

        public class PermanentVFX : MenuVFX
        {
            [Browsable(false)] public List<string> EventsToDisable { set; private get; } = new List<string>();
            public bool DisableOnLowEnd { set; get; }
            public bool PlayDuringSpawnAnimation { set; get; } = false;

            [TemplateIgnore(true)]
            public bool KeepInIdleBreak { set; get; } = false;


            public bool active
            {
                get => _active;
                set
                {
                    if (DisablePermanentVFX)
                    {
                        _active = false;
                    }
                    else
                    {
                        _active = value;
                    }
                }
            }

            [TemplateIgnore(true)]
            public GameObject vfx;
            private bool _active = false;
        }
        #endregion


        #region public functions
        protected override void OnCreate()
        {
            base.OnCreate();

            characterAnimator = GameObject.GetComponent<CharacterAnimatorComponent>();

            if (SpawnAnimationVFXs != null && SpawnAnimationVFXs.Count > 0)
            {
                // Copies the assigned list so the Clear in OnMorphemeUpdateEnd does not empty the
                // list that was handed in.
                spawnAnimationVFXs = new List<MenuVFX>(SpawnAnimationVFXs);
            }
            else if (PlayerPresenceForce.IsCharacterAvailable(GameObject.Name) == false)
            {
                Log.Info(" VFX for some characters are disabled");
                DisableVFX = true;
            }

            if (PermanentVFXs != null && PermanentVFXs.Count > 0)
            {
                permanentVFXs = new List<PermanentVFX>(PermanentVFXs);
            }

            // Trimmed once at creation. Event VFX tagged "lowend_remove" and DisableOnLowEnd
            // permanent VFX are dropped, while spawn animation VFX are kept.
            if (EffectsController.PerformanceTierSetting == EffectsController.PerformanceTier.LowEnd)
            {
                vfxByEvents.RemoveAll(x => x.tags.Contains("lowend_remove"));
                permanentVFXs.RemoveAll(x => x.DisableOnLowEnd);
            }
        }

        public override void OnStart()
        {
            base.OnStart();

            GameObject.GetComponent<MorphemeComponent>().MorphemeUpdateEndEvent += OnMorphemeUpdateEnd;
        }

        /// <summary>
        /// Unspawns both lists. UnspawnVFXs, by contrast, leaves permanent VFX in place and also
        /// unspawns the beshared ones.
        /// </summary>
        public override void OnStop()
        {
            // Unspawn only the VFXs that are only played during the spawn animation
            foreach(var spawnAnimationVFX in spawnAnimationVFXs)
            {
                if(spawnAnimationVFX.vfx != null)
                {
                    UnspawnVFXGameObject(spawnAnimationVFX.vfx);
                }
            }

            foreach(var permanentVFX in permanentVFXs)
            {
                if(permanentVFX.vfx != null)
                {
                    UnspawnVFXGameObject(permanentVFX.vfx);
                }
            }
        }
        #endregion

        #region private functions
        protected override void UnspawnVFXs()
        {
            // Unspawn only the VFXs that are only played during the spawn animation
            foreach (var spawnAnimationVFX in spawnAnimationVFXs)
            {
                if (spawnAnimationVFX.vfx != null)
                {
                    UnspawnVFXGameObject(spawnAnimationVFX.vfx);
                }
            }

            base.UnspawnVFXs();
        }

        /// <summary>
        /// An event named exactly "VFX" takes the generic path, and any other name ending in "_vfx"
        /// goes to the per-event list. All other events are ignored.
        /// </summary>
        protected override void OnMorphemeDiscreteEvent(object sender, MorphemeEventArgs e)
        {
            if (e.EventName == "VFX")
            {
                base.OnMorphemeDiscreteEvent(sender, e);
            }
            else if (e.EventName.EndsWith("_vfx"))
            {
                base.OnMorphemeDiscreteEvent(sender, e);
            }
        }

        private async void OnMorphemeUpdateEnd(object sender, EventArgs e)
        {
            if (DisableVFX)
            {
                return;
            }

            var cancelSource = new CancellationTokenSource();

            // Waits until the animator has left its spawning state. Spawns are awaited one by one,
            // so they appear in list order.
            if (spawnAnimationVFXs != null && !characterAnimator.isSpawning && !AudioRequestCancelled(cancelSource.Token))
            {

                foreach(var spawnAnimationVFX in spawnAnimationVFXs)
                {
                    if(spawnAnimationVFX.vfx != null)
                    {
                        UnspawnVFXGameObject(spawnAnimationVFX.vfx);

                    }
                    // Spawn
                    spawnAnimationVFX.vfx = await SpawnMenuVFXAsync(spawnAnimationVFX, cancelSource.Token);
                }

                // Emptying the list makes this block one-shot, since later updates find nothing to
                // spawn.
                spawnAnimationVFXs.Clear();
                SpawnAnimationVFXs.Clear();
            }

            if (permanentVFXs != null)
            {
                foreach (PermanentVFX currentVFX in permanentVFXs)
                {
                    if (!AudioRequestCancelled(cancelSource.Token))
                    {
                        currentVFX.vfx =  await SpawnMenuVFXAsync(currentVFX, cancelSource.Token);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// The effects played on discrete animation events.
        /// </summary>
        protected override IEnumerable<VFXByEvent> GetVFXByEvents()
        {
            return vfxByEvents;
        }

        /// <summary>
        /// Spawns the permanent effects not spawned yet, one after the other.
        /// </summary>
        protected override async Task SpawnVFXs(CancellationToken ct)
        {
            foreach (PermanentVFX permanentVFX in permanentVFXs)
            {
                if (permanentVFX.vfx == null && !AudioRequestCancelled(ct))
                    permanentVFX.vfx = await SpawnMenuVFXAsync(permanentVFX, ct);
            }
        }

        /// <summary>
        /// Spawns a menu effect on the character (in world space when the component or the entry
        /// asks it) and initialises it; null when cancelled or when its template is not in the data.
        /// </summary>
        private Task<GameObject> SpawnMenuVFXAsync(MenuVFX menuVFX, CancellationToken ct)
        {
            if (AudioRequestCancelled(ct))
                return Task.FromResult<GameObject>(null);
            GameObject go = menuVFX.SpawnExternal(GameObject, false, spawnedMenuVFXs, element, awakened, characterRole, WorldSpace || menuVFX.WorldSpace);
            if (go != null)
                InitMenuVFX(go);
            return Task.FromResult(go);
        }

        private readonly List<GameObject> spawnedMenuVFXs = new List<GameObject>();

        /// <summary>
        /// Destroys a spawned menu effect.
        /// </summary>
        private void UnspawnVFXGameObject(GameObject go)
        {
            spawnedMenuVFXs.Remove(go);
            go.Destroy();
        }

        /// <summary>
        /// The spawn request was cancelled.
        /// </summary>
        private static bool AudioRequestCancelled(CancellationToken ct)
        {
            return ct.IsCancellationRequested;
        }

        #region Utility functions
        private static void InitMenuVFX(GameObject go)
        {
            var renderers = go.GetComponentsInChildren<MaterialComponent>().Where(
                (x) => { return x.GameObject.LocalScale.Equals(Vector3.Zero); }).ToList();
            renderers.ForEach((x) => { x.GameObject.LocalScale = Vector3.One; });
        }
        #endregion
    }
}
