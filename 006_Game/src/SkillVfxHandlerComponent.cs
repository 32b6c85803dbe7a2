using Ixtarex.Aspects;
using Ixtarex.Engine;
using System.Linq;

namespace Game
{
    class SkillVfxHandlerComponent : VfxHandlerComponent
    {
        GameObject vfxObject;

        public override GameObject Attachment { get { return vfxObject; } }

        /// <summary>
        /// Attaches to the first enabled SkillVFXComponent under the owner. First throws if none is
        /// enabled.
        /// </summary>
        public override void OnStart()
        {
            var vfxList = GameObject.GetComponentsInChildren<SkillVFXComponent>();
            vfxObject = vfxList.First(VFX => VFX.Enabled == true).GameObject;
        }
    }
}
