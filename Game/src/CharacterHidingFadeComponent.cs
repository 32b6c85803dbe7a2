/*
 * Fades a character's materials toward a transparency value chosen from several sources. Each
 * source sets or removes its own target under a key through AddTarget and RemoveTarget. The
 * largest value becomes UsedTarget, or 0 when none is above zero, and TargetChangedEvent fires on
 * every recompute. Each post update moves the current value part of the way toward UsedTarget and
 * writes it to every material's TransparentValue parameter. The component is enabled only while
 * UsedTarget is above zero, and dropping to zero also forgets all targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Templates;
using System.Runtime.CompilerServices;
using Math = System.Math;

namespace Game
{
    [KeepInHeadlessMode(false)]
    partial class CharacterHidingFadeComponent : Component
    {
        private float hiddenFadeSpeed = 0.1f;
        public float HiddenFadeSpeed { [MethodImpl(MethodImplOptions.NoInlining)] set { hiddenFadeSpeed = value; } }

        private float bushTarget = 0.3f;
        public float BushTarget { [MethodImpl(MethodImplOptions.NoInlining)] set { bushTarget = value; } }

        private BushComponent _bush = null;

        [TemplateIgnore(true)]
        public BushComponent Bush { [MethodImpl(MethodImplOptions.NoInlining)] set { _bush = value; } }

        public event EventHandler TargetChangedEvent;

        /// <summary>
        /// Target value per source key; setting a key again replaces its earlier value.
        /// </summary>
        private Dictionary<object, float> targets = new Dictionary<object, float>();

        /// <summary>
        /// Starts at 1, but OnStart clears the targets and recomputes, which sets it to 0 until
        /// some source adds a target.
        /// </summary>
        private float usedTarget = 1f;
        private float currentHiddenValue = 1;

        [TemplateIgnore(true)]
        public float UsedTarget { [MethodImpl(MethodImplOptions.NoInlining)] get { return usedTarget; } [MethodImpl(MethodImplOptions.NoInlining)] private set { usedTarget = value; } }

        /// <summary>
        /// True only above 0.5: for example, a target of 0.3 hides the bar and a target of 1 shows
        /// it.
        /// </summary>
        public bool CanShowHealthBar { [MethodImpl(MethodImplOptions.NoInlining)] get { return usedTarget > 0.5f; } }

        private MaterialComponent[] materials;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            base.OnStart();
            clearTargets();
            UpdateUsedTarget();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnPostUpdate()
        {
            ManageHiddenTechnique(World.DeltaTime);
        }

        /// <summary>
        /// Keeps a copy of the sequence as an array; a null sequence makes ToArray throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetMaterials(IEnumerable<MaterialComponent> materials)
        {
            this.materials = materials.ToArray();

            // When mats have been created, update their value
            currentHiddenValue = usedTarget;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddTarget(object key, float newTarget)
        {
            targets[key] = newTarget;
            UpdateUsedTarget();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveTarget(object key)
        {
            targets.Remove(key);
            UpdateUsedTarget();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ManageHiddenTechnique(Time dt)
        {
            if (null == materials)
                return;

            // Closes the fraction hiddenFadeSpeed × seconds of the remaining gap. Going from 1
            // toward 0.3 with speed 0.1 and 0.5 s gives 1 + (−0.7 × 0.05) = 0.965.
            float newHiddenValue = currentHiddenValue + (usedTarget - currentHiddenValue) * (hiddenFadeSpeed * dt.Seconds);

            // Within 0.01 of the target the value snaps to it, so the approach ends instead of
            // shrinking without end.
            if (Math.Abs(newHiddenValue - usedTarget) < 0.01f)
                newHiddenValue = usedTarget;
            currentHiddenValue = newHiddenValue;
            foreach (MaterialComponent material in materials)
                material.Material.SetParameter("TransparentValue", currentHiddenValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateUsedTarget()
        {
            // Starting at 0 means that no targets, or only targets at or below 0, give 0. For
            // example, {a: 0.3, b: 1} gives 1, and removing b then gives 0.3.
            float maxValue = 0.0f;

            foreach (KeyValuePair<object, float> pair in targets)
            {
                if (pair.Value > maxValue)
                    maxValue = pair.Value;
            }

            UsedTarget = maxValue;

            UpdateEnabled();
        }
        /// <summary>
        /// Forgets every source's target.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void clearTargets()
        {
            targets.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateEnabled()
        {
            // At 0 the component disables itself and drops all targets, so a later AddTarget
            // starts from an empty set. The event fires whether or not the value changed.
            this.Enabled = usedTarget > 0.0f;

            if (this.Enabled == false)
            {
                clearTargets();
            }

            if (TargetChangedEvent != null)
            {
                TargetChangedEvent(this, EventArgs.Empty);
            }
        }
    }
}
