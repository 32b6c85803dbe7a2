using Ixtarex.Aspects;
using Ixtarex.Engine;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    class SkillVfxHandlerComponent : VfxHandlerComponent
    {
        GameObject vfxObject;

        /// <summary>
        /// The object the skill's effects are applied from (set by its VFXApplierComponent).
        /// </summary>
        public GameObject owner;

        public override GameObject Attachment { get { return vfxObject; } }

        /// <summary>
        /// How one effect of the skill plays (template-set): whether another spawn of its path on an
        /// object that already shows it stacks onto it instead of playing again.
        /// </summary>
        public class VfxEntry
        {
            public string _vfxPath;
            public bool _stacking;
        }

        /// <summary>
        /// The skill's effects and how each plays (template-set).
        /// </summary>
        public List<VfxEntry> vfxs { get; set; } = new List<VfxEntry>();

        /// <summary>
        /// Attaches to the first enabled SkillVFXComponent under the owner. First throws if none is
        /// enabled.
        /// </summary>
        public override void OnStart()
        {
            var vfxList = owner.GetComponentsInChildren<SkillVFXComponent>();
            vfxObject = vfxList.First(VFX => VFX.Enabled == true).GameObject;
        }
    }
}
