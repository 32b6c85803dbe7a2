/*
 * Marks an object's subtree as a static batching archive. On activation it allows batching for
 * meshes under the root. It then finds meshes whose objects also carry an animation component,
 * passes them to a static callback, and adds a transparency define to their frame emitter
 * materials; OnDeactivate removes that define again. Static helpers assign render queues to
 * archive batches by archive index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Component("Graphics/Batching/Static Batching Archive Root", false)]
    [KeepInHeadlessMode(false)]
    // This is the component that tells QUtilities that they should be grouped into the given archive
    public class StaticBatchingArchiveRootComponent : Component
    {
        /// <summary>
        /// Called from OnActivate without a null check, so it must be assigned before any archive
        /// holding animated meshes activates.
        /// </summary>
        public static Func<HashSet<MeshComponent>, GameObject, GameObject> flagAnimatedMeshFunction;

        public static int archiveCount;
        private int archiveID;

        private GameObject DummyStatic;

        private List<MeshComponent> AnimatedMeshComponent;
        private bool isAnimatedMeshTFActive;

        /// <summary>
        /// The root of the archive: the object this component is on, with everything under it.
        /// </summary>
        private GameObject Root
        {
            get { return GameObject; }
        }

        #region Filters functions
        /// <summary>
        /// Collects at most one mesh per object. The first animation component found on an object
        /// ends the scan of that object's components.
        /// </summary>
        HashSet<MeshComponent> SearchForAnimatedMeshes()
        {
            var result = new HashSet<MeshComponent>();
            Root.WalkGraph(g =>
            {
                foreach (var c in g.Components)
                {
                    if (c is AnimationComponent)
                    {
                        var mesh = g.GetComponent<MeshComponent>();
                        if (mesh != null)
                            result.Add(mesh);
                        break;
                    }
                }
            });
            return result;
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AssignRenderLayersForWorld()
        {
            // Sort batches that belong to archives, into their own render queue
            ArchiveBatch.SortIntoRenderQueues(WorldRenderer.Current);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AssignRenderLayers(GameObject root, int archive)
        {
            // The archive index picks the batch's queue from its archive's batchQueue. An index
            // past the end gets rqAlpha, so with 2 queues, archive 2 gets rqAlpha.
            root.Walk(g =>
            {
                foreach (var mesh in Iterator.HierarchyTreeChildren<MeshComponent>(g))
                {
                    // If this is an archive batch, set the appropriate render queue based on box/transform difference
                    ArchiveBatch archiveBatch = mesh.StaticBatch as ArchiveBatch;
                    if (archiveBatch != null)
                    {
                        var archives = archiveBatch.Archive;

                        //at the moment we assume the materials are consistent
                        if(archive < archives.batchQueue.Count)
                            archiveBatch.RenderQueues = archives.batchQueue[archive];
                        else
                            archiveBatch.RenderQueues = ArchiveBatch.RenderQueue.rqAlpha;
                    }
                }
                return true;
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnActivate()
        {
            base.OnActivate();

            // look for children with meshcomponents
            Root.Walk(g =>
            {
                // Only the children of each visited object are checked, so a mesh on the root
                // object itself is not switched.
                foreach (var c in g.Children)
                {
                    var mesh = c.GetComponent<MeshComponent>();
                    if (mesh != null && mesh.CanBatch == false)
                        mesh.CanBatch = true;
                }
                return true;
            });

            AnimatedMeshComponent = SearchForAnimatedMeshes().ToList(); ;
            // Recorded so that OnDeactivate removes the define only when OnActivate added it.
            isAnimatedMeshTFActive = false;

            if(AnimatedMeshComponent.Count > 0)
            {
                flagAnimatedMeshFunction(new HashSet<MeshComponent>(AnimatedMeshComponent), Root);

                Action<MeshComponent> SetAnimatedMeshTransparencyOnFunction = delegate(MeshComponent mesh)
                {
                    // Each animated mesh must already have a StaticBatch. Every
                    // FrameEmitterAdapter among its adapters gets ENABLE_TRANSPARENCY on its
                    // material instance.
                    mesh.StaticBatch.adapters.Filter(g => (g is FrameEmitterAdapter)).Cast<FrameEmitterAdapter>().ToList().ForEach(FEA => { FEA.MaterialInstance.AddDefine("ENABLE_TRANSPARENCY"); });
                };

                isAnimatedMeshTFActive = true;
                AnimatedMeshComponent.ForEach(SetAnimatedMeshTransparencyOnFunction);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnDeactivate()
        {
            if(isAnimatedMeshTFActive)
            {
                 Action<MeshComponent> SetAnimatedMeshTransparencyOffFunction = delegate(MeshComponent mesh)
                {
                    // Removes the same define from the same adapters, using the mesh list kept
                    // from activation.
                    mesh.StaticBatch.adapters.Filter(g => (g is FrameEmitterAdapter)).Cast<FrameEmitterAdapter>().ToList().ForEach(FEA => { FEA.MaterialInstance.RemoveDefine("ENABLE_TRANSPARENCY"); });
                };
                AnimatedMeshComponent.ForEach(SetAnimatedMeshTransparencyOffFunction);

            }
            // The base deactivation runs after the defines are removed.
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
