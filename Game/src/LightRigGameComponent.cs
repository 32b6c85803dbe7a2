using Ixtarex.Aspects;
using Ixtarex.Engine;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Game;
using Component = Ixtarex.Engine.Component;

namespace Game
{
    /// <summary>
    /// This component registers its meshes with LightRigManager again when a mesh child is added or
    /// removed, or when the ambience changes.
    /// </summary>
    [Component("Graphics/Lighting/LightRig")]
    public class LightRigGameComponent : Component
    {
        [Category("005.Display")]
        public bool ShowLightGizmos
        {
            // Colours are updated only on a real change. There is no getter.
            set
            {
                // if the ShowGizmos property changed
                if (m_showLightGizmos != value)
                {
                    m_showLightGizmos = value;
                    SetGizmosColor(m_showLightGizmos);
                }
            }
        }

        bool m_showLightGizmos;

        List<MeshComponent> meshes;

        // Maintain a persistent array of one of the light compents so it can be referenced quickly
        public List<LightGameComponent> ReferencedLights;

        // When this is marked as true, this LightRig isn't tracked for changes when a new mesh has been instantiated.
        public bool Dirty;

        #region Ixtarex.Component override methods
        protected override void OnCreate()
        {
            GameObject.AnyChildComponentAdded += GameObject_AnyChildComponentAdded;
            GameObject.AnyChildComponentRemoved += GameObject_AnyChildComponentRemoved;

            EventManager.AddListener(Constants.ON_AMBIENCE_CHANGED, reset);

            ReferencedLights = new List<LightGameComponent>();

            Dirty = false;

            reset();

            m_showLightGizmos = false;
            SetGizmosColor(m_showLightGizmos);
        }

        protected override void OnDestroy()
        {
            GameObject.AnyChildComponentAdded -= GameObject_AnyChildComponentAdded;
            GameObject.AnyChildComponentRemoved -= GameObject_AnyChildComponentRemoved;

            EventManager.RemoveListener(Constants.ON_AMBIENCE_CHANGED, reset);

            // meshes stays null until EnabledMeshes has run.
            if (meshes != null)
            {
                foreach (var mesh in meshes)
                    mesh.LightRig = null;
            }
        }

        void GameObject_AnyChildComponentRemoved(object sender, ComponentListItemArgs e)
        {
            if (e.Component is MeshComponent)
                reset();
        }
        void GameObject_AnyChildComponentAdded(object sender, ComponentListItemArgs e)
        {
            // While Dirty is true, added meshes are ignored, but removals always trigger reset.
            if (!Dirty)
            {
                if (e.Component is MeshComponent)
                    reset();
            }
        }
        #endregion

        #region custom methods

        /// <summary>
        /// Showed or hid the editor's gizmos of this object, its skeletons and its face animations;
        /// the engine draws no gizmos, so nothing is coloured.
        /// </summary>
        public void SetGizmosColor(bool isActive)
        {
        }
        public void reset()
        {
            LightRigManager?.RegisterMeshes(this);
            // The rig is re-applied only when it is already active, so the new mesh registration
            // takes effect.
            if (LightRigManager != null && LightRigManager.ActiveLightRig == GameObject)
                LightRigManager.SetActiveLightRig(this);
        }


        public void EnabledMeshes(bool enable)
        {
            // The list is rebuilt on each call and includes TerrainMeshComponent children.
            // OnDestroy detaches only the meshes collected by the most recent call.
            meshes = GameObject.GetComponentsInChildren<MeshComponent>(true).ToList();
            meshes.AddRange(GameObject.GetComponentsInChildren<TerrainComponent>(true));

            foreach (var mesh in meshes)
            {
                mesh.LightRig = enable ? this : null;
                mesh.Enabled = enable;
            }
        }

        /// <summary>
        /// The level's light manager, which lights the meshes with the active rig's lights.
        /// </summary>
        LightManagerGameComponent LightRigManager
        {
            get { return World?.Root?.GetComponent<LightManagerGameComponent>(true); }
        }

        /// <summary>
        /// The lights under the rig.
        /// </summary>
        public List<LightGameComponent> getLights()
        {
            return GameObject.GetComponentsInChildren<LightGameComponent>(true).ToList();
        }

        /// <summary>
        /// Beside getLights, one flag a light: whether it lights (it is enabled).
        /// </summary>
        public List<bool> getAffects()
        {
            return getLights().Select(l => l.Enabled).ToList();
        }
        #endregion
    }
}
