/*
 * Shows one effect template from a list at a time at the object's position. OnPostStart spawns the
 * first entry. Each SwitchVFX destroys the shown instance, steps to the next entry and spawns it,
 * wrapping to the first after the last. Every spawn pre-pools the template, then instantiates it
 * under the world root at the object's current position and rotation, so it does not follow the
 * object afterwards. Headless worlds spawn nothing.
 */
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
        /// <summary>
        /// Null when nothing is shown, in a headless world, or after a template was not found.
        /// </summary>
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

            // With three paths, index 2 wraps to 0, and the index advances even in a headless
            // world. An empty list makes the modulo throw.
            currentVFXIndex = (currentVFXIndex + 1) % VFXPaths.Count;

            UpdateVFX(currentVFXIndex);
        }

        private void UpdateVFX(int vfxIndex)
        {
            if (World.Headless) return;

            PoolVFX(VFXPaths[vfxIndex]);

            currentVFX = SpawnVFX(VFXPaths[vfxIndex],
                GameObject.WorldPosition, GameObject.WorldRotation)[0];
        }

        /// <summary>
        /// Pre-pools the effect's template: NumberOfInstancesToPool now, up to
        /// MaxNumberOfInstancesToPool.
        /// </summary>
        private void PoolVFX(string path)
        {
            PoolHelper.PrePoolTemplate(World, path, numberOfInstancesToPool, maxNumberOfInstancesToPool, true);
        }

        /// <summary>
        /// Spawns the effect's template at that place under the level's root, attached to nothing.
        /// A template missing from the data paths spawns nothing (a null entry).
        /// </summary>
        private GameObject[] SpawnVFX(string path, Vector3 position, Quaternion rotation)
        {
            string file = GameApplication.FindDataFile(path);
            if (file == null)
            {
                Log.Warning("Vfx template not found: " + path);
                // A one-element array holding null, so the caller's [0] gives a null current
                // effect instead of throwing.
                return new GameObject[1];
            }

            Ixtarex.Templates.TObject vfxTemplate;
            // The file stream is closed once the template is read.
            using (var stream = System.IO.File.OpenRead(file))
                vfxTemplate = World.ReadTemplate(stream, file);
            GameObject fx = World.Instantiate(vfxTemplate, World.Root);
            fx.WorldPosition = position;
            fx.WorldRotation = rotation;
            return new[] { fx };
        }

        /// <summary>
        /// The effect shown before a switch goes at once.
        /// </summary>
        private void DestroyPendingVFX()
        {
            if (currentVFX != null)
            {
                currentVFX.Destroy();
                currentVFX = null;
            }
        }
    }
}
