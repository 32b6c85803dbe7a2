/*
 * Creates a child object named "Bone" under Owner when started and registers it with Owner's
 * SkeletonComponent, as a visual-only bone when VisualOnlyOverride is set. Subclasses can change
 * which object Owner returns.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using System.ComponentModel;
using Component = Ixtarex.Engine.Component;

namespace Game
{
    [Scriptable]
    [Component("Util/Visual Bone")]
    class VisualBoneComponent : Component, IBonePositionRequester
    {
        string boneName;
        GameObject owner;
        bool visualOnly;

        public string BoneName { set => boneName = value; }

        [Scriptable, TemplateIgnore(true), Browsable(false)]
        public GameObject Bone { get; private set; }

        public bool VisualOnlyOverride { set => visualOnly = value; }

        bool IBonePositionRequester.VisualOnly => visualOnly;
        /// <summary>
        /// Overridable: SkillVisualBoneComponent returns the skill's owner instead.
        /// </summary>
        public virtual GameObject Owner { get => owner; }

        public override void OnStart()
        {
            if (Owner != null)
            {
                // Without an Owner no bone is created, Bone stays null, and UpdateBone returns
                // early.
                Bone = Owner.CreateChild("Bone");
                UpdateBone();
            }
        }

        private void UpdateBone()
        {
            if (Owner == null || Bone == null)
                return;

            var skeleton = Owner.GetComponent<SkeletonComponent>();
            // When Owner has no skeleton, the bone still exists but is not registered.
            if (skeleton != null)
            {
                if (visualOnly)
                {
                    skeleton.RegisterVisualOnlyBone(Bone);
                }
                else
                    skeleton.RegisterBone(Bone);
            }
        }
    }
}
