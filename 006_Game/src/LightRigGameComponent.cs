using Ixtarex.Aspects;
using Ixtarex.Engine;
using System.Collections.Generic;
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

            // meshes stays null until EnabledMeshes has run.
            if (meshes != null)
            {
                foreach (var mesh in meshes)
                    mesh.LightRig = null;
            }
        }

        void GameObject_AnyChildComponentRemoved(object sender, ComponentListItemArgs e)
        {
            if (e.ItemRemoved is MeshComponent)
                reset();
        }
        void GameObject_AnyChildComponentAdded(object sender, ComponentListItemArgs e)
        {
            // While Dirty is true, added meshes are ignored, but removals always trigger reset.
            if (!Dirty)
            {
                if (e.ItemAdded is MeshComponent)
                    reset();
            }
        }
        #endregion

        #region custom methods

        /// <summary>
        /// White shows the gizmos and Color.clear hides them, on this object, its skeletons and its
        /// MR_AnimationRTCFaceComponent children.
        /// </summary>
        public void SetGizmosColor(bool isActive)
        {
            if (isActive)
            {
                GameObject.gizmoColor = GameObject.gizmoColorWire = Color.white;
                var Skeletons = GameObject.GetComponentsInChildren(typeof(SkeletonComponent));
                foreach (SkeletonComponent currSkeleton in Skeletons)
                {
                    currSkeleton.gizmoColor = currSkeleton.gizmoColorWire = Color.white;
                }

                var Meshes = GameObject.GetComponentsInChildren(typeof(MR_AnimationRTCFaceComponent));
                foreach (MR_AnimationRTCFaceComponent currMesh in Meshes)
                {
                    currMesh.gizmoColor = currMesh.gizmoColorWire = Color.white;
                }
            }
            else
            {
                GameObject.gizmoColor = GameObject.gizmoColorWire = Color.clear;
                var Skeletons = GameObject.GetComponentsInChildren(typeof(SkeletonComponent));
                foreach (SkeletonComponent currSkeleton in Skeletons)
                {
                    currSkeleton.gizmoColor = currSkeleton.gizmoColorWire = Color.clear;
                }

                var Meshes = GameObject.GetComponentsInChildren(typeof(MR_AnimationRTCFaceComponent));
                foreach (MR_AnimationRTCFaceComponent currMesh in Meshes)
                {
                    currMesh.gizmoColor = currMesh.gizmoColorWire = Color.clear;
                }
            }
        }
        public void reset()
        {
            LightRigManager.RegisterMeshes(this);
            // The rig is re-applied only when it is already active, so the new mesh registration
            // takes effect.
            if (LightRigManager.ActiveLightRig == this)
                LightRigManager.SetActiveLightRig(this);
        }


        public void EnabledMeshes(bool enable)
        {
            // The list is rebuilt on each call and includes TerrainMeshComponent children.
            // OnDestroy detaches only the meshes collected by the most recent call.
            meshes = GameObject.GetChildrenComponents<MeshComponent>();
            meshes.AddRange(GameObject.GetChildrenComponents<TerrainMeshComponent>());

            foreach (var mesh in meshes)
            {
                mesh.LightRig = enable ? this : null;
                mesh.enabled = enable;
            }
        }
        #endregion
    }
}
