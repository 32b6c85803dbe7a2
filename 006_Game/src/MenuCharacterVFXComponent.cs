using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Templates;
using System.ComponentModel;
using System.Collections.Generic;
using System.Threading;
using System;

namespace Game
{
    [KeepInHeadlessMode(false)]
    [Component("Util/Menu Character VFX", false)]
    partial class MenuCharacterVFXComponent : CharacterVFXComponent
    {
        /// <summary>
        /// Write-only. It forwards straight to the base WorldSpace flag.
        /// </summary>
        [TemplateIgnore(true)] public bool SpawnWorldSpaceVFX { set => WorldSpace = value; }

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

            GameObject.AddMorphemeEventListener(OnMorphemeUpdateEnd, MorphemeEvent.MorphemeUpdateEnd);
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

            besharedVFXs.UnspawnAllBesharedVFXs(GameObject);
        }

        /// <summary>
        /// An event named exactly "VFX" takes the generic path, and any other name ending in "_vfx"
        /// goes to the per-event list. All other events are ignored.
        /// </summary>
        protected override void OnMorphemeDiscreteEvent(object sender, MorphemeEventArgs e)
        {
            if (e.keyEvent.Name == "VFX")
            {
                DiscreteVFXEvent(e.keyEvent);
            }
            else if (e.keyEvent.Name.EndsWith("_vfx"))
            {
                DiscreteVFXByEvent(e.keyEvent);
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

        #region Utility functions
        private static void InitMenuVFX(GameObject go)
        {
            go.PropertiesChanged();
            var renderers = GameLib.GetAllComponentOfType<MaterialComponent>(go,
                (x) => { return !x.transform.IsNull && x.transform.LocalScale.Equals(Vector3.zero); });
            renderers.ForEach((x) => { x.transform.LocalScale = Vector3.One; });
        }
        #endregion
    }
}
