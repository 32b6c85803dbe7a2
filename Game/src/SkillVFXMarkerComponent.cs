/*
 * Shows a visual effect chosen by allegiance. Each UpdateEffect call caches the animators under
 * the host object and wires their finish and "Stop" events to this component. In marker mode it
 * then enables the chosen object itself. Otherwise it clones that object at the host's pose and
 * scale. The templates and flags need to be set before UpdateEffect runs. With fireAndForget on,
 * any finished animator destroys the host object, and OnDestroy unhooks the handlers and raises
 * DestroyEvent.
 */
using System;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;

namespace Game
{
    [Component("Skills/Skill VFX Marker", false)]
    class SkillVFXMarkerComponent : SkillMarkerComponent, IFireAndForgetVFX, IFastAccess
    {
        #region Public Properties

        [FastAccess(nameof(AllyVFX))]
        public GameObject AllyVFX
        {
            set
            {
                // A null value is ignored, so a template set earlier is kept.
                if (value == null)
                    return;

                allyVFX = value;
            }
        }

        [FastAccess(nameof(EnemyVFX))]
        public GameObject EnemyVFX
        {
            set
            {
                if (value == null)
                    return;

                enemyVFX = value;
            }
        }

        [FastAccess(nameof(IsMarker))]
        public bool IsMarker
        {
            set
            {
                isMarker = value;
            }
        }

        /// <summary>
        /// In marker mode this is the template object itself, and otherwise a clone that this
        /// component owns.
        /// </summary>
        public GameObject CurrentVFX { get; private set; }

        public bool FireAndForget
        {
            set
            {
                fireAndForget = value;
            }
        }

        #endregion

        #region IFireAndForgetVFX
        public event EventHandler DestroyEvent;
        #endregion

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        public override void OnStop()
        {
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            // These arrays stay null until UpdateEffect first runs, so there is nothing to unhook
            // before then.
            if (vfxAnimators != null)
            {
                Array.ForEach(vfxAnimators, x => x.Animator.EventHandlers -= EventHandler);
                Array.ForEach(vfxAnimators, x => x.AnimatorFinishEvent -= VfxAnimatorFinished);
            }

            if (embeddedAnimators != null)
                Array.ForEach(embeddedAnimators, x => x.AnimatorFinishEvent -= VfxAnimatorFinished);

            // Listeners hear of the destruction after the handlers are unhooked and before the
            // base teardown.
            if (DestroyEvent != null)
                DestroyEvent(this, null);

            base.OnDestroy();
        }

        protected override void UpdateEffect ()
        {
            // The ?? caches the arrays on the first call, so animators added to the children later
            // are never hooked.
            vfxAnimators = vfxAnimators ?? GameObject.GetComponentsInChildren<VfxAnimatorComponent>().ToArray();
            embeddedAnimators = embeddedAnimators ?? GameObject.GetComponentsInChildren<EmbeddedAnimatorComponent>().ToArray();

            // Removing a handler before adding it keeps one subscription per animator across
            // repeated calls, so each finish fires the handler once, not once per call.
            Array.ForEach(vfxAnimators, x => x.AnimatorFinishEvent -= VfxAnimatorFinished);
            Array.ForEach(embeddedAnimators, x => x.AnimatorFinishEvent -= VfxAnimatorFinished);

            Array.ForEach(vfxAnimators, x => x.AnimatorFinishEvent += VfxAnimatorFinished);
            Array.ForEach(embeddedAnimators, x => x.AnimatorFinishEvent += VfxAnimatorFinished);

            Array.ForEach(vfxAnimators, x => x.Animator.EventHandlers -= EventHandler);
            Array.ForEach(vfxAnimators, x => x.Animator.EventHandlers += EventHandler);

            GameObject.Enabled = true;

            // The previous effect is only disabled in marker mode, because it is the shared
            // template. A clone is destroyed instead.
            if (CurrentVFX != null)
            {
                if (isMarker)
                    CurrentVFX.Enabled = false;
                else
                    CurrentVFX.Destroy();
            }

            // Any allegiance other than Ally uses the enemy template.
            var e = AllegianceType == AllegianceType.Ally ? allyVFX : enemyVFX;

            CurrentVFX = isMarker ? e : Instantiate(e, GameObject.WorldPosition, GameObject.WorldRotation);

            // With an allegiance that is neither Ally nor Enemy, CurrentVFX keeps whatever enabled
            // state it already had.
            if (AllegianceType == AllegianceType.Ally)
                CurrentVFX.Enabled = true;
            else if (AllegianceType == AllegianceType.Enemy)
                CurrentVFX.Enabled = true;

            if (!isMarker)
            {
                // Position and rotation repeat what Instantiate set. Scale is copied from the
                // host's local scale.
                CurrentVFX.WorldPosition = GameObject.WorldPosition;
                CurrentVFX.WorldRotation = GameObject.WorldRotation;
                CurrentVFX.LocalScale = GameObject.LocalScale;
            }
        }

        private void EventHandler (object sender, AnimatorEventArgs e)
        {
            // An animator event named "Stop" counts the same as the animator finishing.
            if (e.Name == "Stop")
            {
                VfxAnimatorFinished();
            }
        }

        /// <summary>
        /// A copy of the effect object, built from its template under the level's root at that pose.
        /// </summary>
        private GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // The copy is parented under World.Root, not under the host object.
            GameObject copy = World.Instantiate((Ixtarex.Templates.TObject)Ixtarex.Templates.TObject.From(original), World.Root);
            copy.WorldPosition = position;
            copy.WorldRotation = rotation;
            return copy;
        }

        private void VfxAnimatorFinished ()
        {
            // Without fireAndForget, finishing animators leave the host object alive.
            if (fireAndForget)
                GameObject.Destroy();
        }

        private GameObject allyVFX;
        private GameObject enemyVFX;
        private bool isMarker;
        private bool fireAndForget;
        private EmbeddedAnimatorComponent[] embeddedAnimators;
        private VfxAnimatorComponent[] vfxAnimators;

        private static bool showAllyMarkers;

        [Debug("Gameplay")]
        public static bool ShowAllyMarkers { set => showAllyMarkers = value; } // for debug only
    }
}
