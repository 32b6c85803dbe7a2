/*
 * Overrides the local scale of one named bone of the skill owner after each Morpheme update.
 * StartScaleOverride and StopScaleOverride only set the state, and the handler subscribed in
 * OnStart and removed in OnStop does the work. A ToScale pass writes ScaleToApply once and moves
 * to Holding. Holding passes write back the scale as read. A FromScale pass writes unit scale and
 * moves to None.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
    [ScriptableAttribute]
    [Component("Skills/Skill Scale Override", false)]
    internal partial class SkillScaleOverrideComponent : SkillEffectComponent, IBonePositionRequester
    {
        private enum State
        {
            None,
            ToScale,
            Holding,
            FromScale,
        }

        private string boneToScale;
        private GameObject bone;
        private State currentState;
        private Vector3 scaleToApply;
        private Time timeToScale;

        public string BoneToScale { set => boneToScale = value; }
        public Vector3 ScaleToApply { set => scaleToApply = value; }
        public Time TimeToScale { set => timeToScale = value; }

        bool IBonePositionRequester.VisualOnly { get => true; }

        public override void OnStart()
        {
            base.OnStart();

            // The same handler is removed in OnStop, so the state only advances while the
            // component is started.
            SkillOwner.GetComponent<MorphemeComponent>(true).MorphemeUpdateEndEvent += OnMorphemeUpdateEnd;
        }

        public override void OnStop()
        {
            base.OnStop();

            SkillOwner.GetComponent<MorphemeComponent>(true).MorphemeUpdateEndEvent -= OnMorphemeUpdateEnd;
        }

        [ScriptableAttribute]
        public void StartScaleOverride()
        {
            currentState = State.ToScale;
        }

        [ScriptableAttribute]
        public void StopScaleOverride()
        {
            currentState = State.FromScale;
        }

        private void OnMorphemeUpdateEnd(object sender, EventArgs e)
        {
            // When the component is disabled or idle, the cached bone is dropped so the next
            // override looks it up again by name, and the state is forced to None without writing
            // any scale.
            if (!Enabled || currentState == State.None)
            {
                bone = null;
                currentState = State.None;
                return;
            }

            ScaleBone();
            // There is one pass per update: ToScale and Holding both end in Holding, and FromScale
            // ends in None.
            currentState = currentState == State.FromScale ? State.None : State.Holding;
        }

        private void ScaleBone()
        {
            if (bone == null)
            {
                bone = SkillOwner.GetComponent<MorphemeComponent>(true).GetBoneByName(boneToScale);
            }

            // The bone's pose is kept on its scene object: its local scale is what is overridden.
            var boneTransform = bone.LocalScale;

            if (currentState == State.None || currentState == State.Holding)
            {
                bone.LocalScale = boneTransform;
                return;
            }

            if (currentState == State.FromScale)
            {
                // FromScale sets 1, 1, 1 rather than whatever scale the bone had before the
                // override.
                boneTransform.X = boneTransform.Y = boneTransform.Z = 1f;
                bone.LocalScale = boneTransform;
                return;
            }

            if (currentState == State.ToScale)
            {
                boneTransform.X = scaleToApply.X;
                boneTransform.Y = scaleToApply.Y;
                boneTransform.Z = scaleToApply.Z;
                bone.LocalScale = boneTransform;
                return;
            }
        }
    }
}
