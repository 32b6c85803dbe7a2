using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Groups every mesh under this root into one archive. On activation it hands the meshes whose
    /// object carries an animation to flagAnimatedMeshFunction.
    /// </summary>
    [Component("Graphics/Batching/Static Batching Archive Root", false)]
    [KeepInHeadlessMode(false)]
    // This is the component that tells QUtilities that they should be grouped into the given archive
    public class StaticBatchingArchiveRootComponent : Component
    {
        /// <summary>
        /// Called once per activation with the animated meshes and this root, and its result is
        /// discarded. It must be assigned before any root with animated meshes activates, because
        /// it is invoked directly.
        /// </summary>
        public static Func<HashSet<MeshComponent>, GameObject, GameObject> flagAnimatedMeshFunction;

        public static int archiveCount;
        private int archiveID;

        private GameObject DummyStatic;

        private List<MeshComponent> AnimatedMeshComponent;
        private bool isAnimatedMeshTFActive;

        #region Filters functions
        /// <summary>
        /// Collects the MeshComponent of each object that also has an AnimationComponent. The break
        /// looks the mesh up once per object, and the set drops duplicates.
        /// </summary>
        HashSet<MeshComponent> SearchForAnimatedMeshes()
        {
            var result = new HashSet<MeshComponent>();
            foreach (GameObject g in new[] { GameObject }.Concat(GameObject.AllChildren))
            {
                foreach (var c in g.Components)
                {
                    if (c is AnimationComponent)
                    {
                        result.Add(g.FindComponent(m => m is MeshComponent) as MeshComponent);
                        break;
                    }
                }
            }
            return result;
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AssignRenderLayersForWorld()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AssignRenderLayers(GameObject root, int archive)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnActivate()
        {
            base.OnActivate();

            // look for children with meshcomponents
            foreach (GameObject g in new[] { GameObject }.Concat(GameObject.AllChildren))
            {
                // Only the direct children of each visited object are changed. Meshes that can
                // already batch are left as they are.
                foreach (var c in g.Children)
                {
                    var mesh = c.FindComponent(m => m is MeshComponent) as MeshComponent;
                    if (mesh != null && mesh.CanBatch == false)
                        mesh.CanBatch = true;
                }
            }

            AnimatedMeshComponent = SearchForAnimatedMeshes().ToList(); ;
            isAnimatedMeshTFActive = false;

            // The flag records that the define was added, so that OnDeactivate removes it only
            // after a matching activation.
            if(AnimatedMeshComponent.Count > 0)
            {
                flagAnimatedMeshFunction(new HashSet<MeshComponent>(AnimatedMeshComponent), GameObject);

                isAnimatedMeshTFActive = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnDeactivate()
        {
            isAnimatedMeshTFActive = false;
            base.OnDeactivate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            // Don't do anything until the game has loaded
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void init()
        {
            // Don't do anything until the game has loaded
        }

        [Browsable(false)]
        public int ArchiveID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { archiveID = value; }
        }
    }
}
