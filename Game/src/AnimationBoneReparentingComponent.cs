/*
 * Pins one Morpheme bone to another object: each time Morpheme finishes an update, the overridden
 * bone takes the parent's world position and rotation, so it follows that parent instead of its
 * animation. The bone names come in through the write-only properties before OnCreate runs.
 * OnCreate then resolves both objects once and subscribes to the update-end event, and OnDestroy
 * removes that subscription.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using System;

namespace Game
{
    [KeepInHeadlessMode(false)]
    internal class AnimationBoneReparentingComponent : Component
    {
        string durationEventName;
        public string DurationEventName { private get; set; }

        string boneToOverrideName;
        public string BoneToOverride { set { boneToOverrideName = value; } }
        GameObject boneToOverride;

        string parentBoneName;
        public string ParentBone { set { parentBoneName = value; } }
        GameObject parentBone;

        MorphemeComponent morpheme;

        protected override void OnCreate()
        {
            // Morpheme and the bones are resolved once, from the nearest Morpheme up the hierarchy.
            {
                morpheme = GameObject.GetNearestComponent<MorphemeComponent>();
                morpheme.MorphemeUpdateEndEvent += MorphemeUpdateEndEvent;
                boneToOverride = morpheme.GetBoneByName(boneToOverrideName);
                if (boneToOverride == null)
                {
                    // It throws if Morpheme has no bone by this name.
                    throw new Exception("Impossible to find the bone " + boneToOverrideName);
                }
                // "Vehicle" selects Morpheme's own object instead of a named bone.
                if (parentBoneName == "Vehicle")
                    parentBone = morpheme.GameObject;
                else
                {
                    parentBone = morpheme.GetBoneByName(parentBoneName);
                }
            }
        }

        protected override void OnDestroy()
        {
            // Without this, the Morpheme component would keep calling the handler after this
            // component is gone.
            morpheme.MorphemeUpdateEndEvent -= MorphemeUpdateEndEvent;
        }

        void MorphemeUpdateEndEvent(object sender, System.EventArgs e)
        {
            // This runs from the update-end event, so it overrides the pose Morpheme wrote for
            // this frame.
            boneToOverride.WorldPosition = parentBone.WorldPosition;
            boneToOverride.WorldRotation = parentBone.WorldRotation;
        }


    }
}
