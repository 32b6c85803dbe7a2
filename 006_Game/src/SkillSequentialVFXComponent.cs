using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Component = Ixtarex.Engine.Component;

namespace Game
{
    [ScriptableAttribute]
    [Component("Skills/Skill Sequential VFX", false)]
    internal partial class SkillSequentialVFXComponent : Component
    {
        private List<string> VFXPaths;
        private int currentVFXIndex = 0;
        private GameObject currentVFX;
        private int numberOfInstancesToPool;
        private int maxNumberOfInstancesToPool;

        [FileName("*.tx", "*.*")]
        public List<string> VFXsToPlay { set => VFXPaths = value; }

        public int NumberOfInstancesToPool { set => numberOfInstancesToPool = value; }

        public int MaxNumberOfInstancesToPool { set => maxNumberOfInstancesToPool = value; }

        public override void OnStart()
        {
        }

        public override void OnPostStart()
        {
            UpdateVFX(currentVFXIndex);
        }

        [ScriptableAttribute]
        public void SwitchVFX()
        {
            DestroyPendingVFX();

            currentVFXIndex = (currentVFXIndex + 1) % VFXPaths.Count;

            UpdateVFX(currentVFXIndex);
        }

        private void UpdateVFX(int vfxIndex)
        {
            if (Headless) return;

            PoolVFX(VFXPaths[vfxIndex]);

            currentVFX = SpawnVFX(VFXPaths[vfxIndex],
                GameObject.WorldPosition, GameObject.Rotation,
                AttachOptions.MaintainNone)[0];
        }
    }
}
