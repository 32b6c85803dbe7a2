/*
 * A visual bone on the skill's owner: OnCreate finds the SkillComponent on the parent, and Owner
 * returns its SkillOwner.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
    [Component("Skills/Skill Visual Bone")]
    class SkillVisualBoneComponent : VisualBoneComponent
    {
        SkillComponent skill;

        public override GameObject Owner { get => skill.SkillOwner; }

        protected override void OnCreate()
        {
            skill = GameObject.Parent.GetComponent<SkillComponent>();
        }
    }
}
