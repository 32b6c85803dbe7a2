using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// The bones a character's skeleton keeps: objects registered to follow it, the visual-only
    /// ones (used for the look, never for gameplay positions) apart.
    /// </summary>
    class SkeletonComponent : Component
    {
        readonly List<GameObject> bones = new List<GameObject>();
        readonly List<GameObject> visualOnlyBones = new List<GameObject>();

        public void RegisterBone(GameObject bone)
        {
            if (!bones.Contains(bone))
                bones.Add(bone);
        }

        public void RegisterVisualOnlyBone(GameObject bone)
        {
            if (!visualOnlyBones.Contains(bone))
                visualOnlyBones.Add(bone);
        }
    }
}
