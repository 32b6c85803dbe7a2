/*
 * Holds rigid bodies that are disabled once startup ends and enabled together by ActivateRagdoll,
 * and fetches the owner's MorphemeComponent at creation.
 */
using System.Collections.Generic;
using Ixtarex.Templates;
using static Ixtarex.Engine.Math;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Component("Animation/MorphemeRagdoll", true)]
    public class MorphemeRagdollComponent : Component
    {

        MorphemeComponent morpheme;
        List<RigidBodyComponent> rigidBodies;

        protected override void OnCreate()
        {
            morpheme = owner.GetComponent<MorphemeComponent>();
            rigidBodies = new List<RigidBodyComponent>();
        }

        public override void OnPostStart()
        {
            // Bodies stay off during play until ActivateRagdoll switches each one back on.
            rigidBodies.ForEach(x => x.Disable());
        }

        void CreateRagdoll()
        {
        }

        public void ActivateRagdoll()
        {
            rigidBodies.ForEach(x => x.Enable());
        }
    }
}
