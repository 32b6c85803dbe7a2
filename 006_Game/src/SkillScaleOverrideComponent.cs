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

            GameObject.Morpheme.UpdateEnd += OnMorphemeUpdateEnd;
        }

        public override void OnStop()
        {
            base.OnStop();

            GameObject.Morpheme.UpdateEnd -= OnMorphemeUpdateEnd;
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
            if (!Enabled || currentState == State.None)
            {
                bone = null;
                currentState = State.None;
                return;
            }

            ScaleBone();
            currentState = State.Holding;
        }

        private void ScaleBone()
        {
            if (bone == null)
            {
                bone = GameObject.GetBoneByName(boneToScale);
            }

            var boneTransform = bone.LocalTransform;
            boneTransform[7] = 0;
            boneTransform[11] = 0;

            if (currentState == State.None || currentState == State.Holding)
            {
                GameObject.WarpToLocalPose(bone);
                return;
            }

            if (currentState == State.FromScale)
            {
                boneTransform[0] = boneTransform[5] = boneTransform[10] = 1f;
                bone.LocalTransform = boneTransform;
                GameObject.WarpToLocalPose(bone, this);
                return;
            }

            if (currentState == State.ToScale)
            {
                boneTransform[0] = scaleToApply.X;
                boneTransform[5] = scaleToApply.Y;
                boneTransform[10] = scaleToApply.Z;
                bone.LocalTransform = boneTransform;
                GameObject.WarpToLocalPose(bone);
                return;
            }
        }
    }
}
