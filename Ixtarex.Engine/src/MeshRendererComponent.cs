/*
 * A scene-node component that holds a managed list of mesh components and one material, and
 * mirrors both into a native renderer object. It reaches that object through functions imported
 * under the library name __Internal. Edits are batched with two dirty flags. Adding, removing or
 * clearing meshes, a mesh's SceneNodeBound event and the Material setter only mark state dirty.
 * Update, run from OnBeforeRender, rebuilds the native mesh list and pushes the material handle,
 * then runs the native update. The component subscribes to each added mesh's events and
 * unsubscribes when that mesh is removed, cleared or destroyed, or when the renderer itself is
 * destroyed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Ixtarex.Util;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    [Component("Graphics/Mesh Renderer", true)]
    public class MeshRendererComponent : SceneNodeComponent, IFastAccess
    {
        #region Private Methods
        /// <summary>
        /// Returns the pointer of a new native object. ConstructNative passes it to InitSelf, and
        /// every other import receives that pointer as self.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="MeshRendererComponent_Construct"), MethodImpl(MethodImplOptions.NoInlining)]
        extern private static IntPtr MeshRendererComponent_Construct();

        /// <summary>
        /// The native update. Update calls it only after the mesh list and material have been
        /// pushed, so it works on current state.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="MeshRendererComponent_Update_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern private static void MeshRendererComponent_Update_private(IntPtr self);

        /// <summary>
        /// Appends one mesh by its native pointer. The order of calls is the order of the native
        /// list.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="MeshRendererComponent_AddMesh_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern private static void MeshRendererComponent_AddMesh_private(IntPtr self, IntPtr mesh);

        /// <summary>
        /// Empties the native list. UpdateMeshList calls it before re-adding, so meshes are not
        /// appended twice.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="MeshRendererComponent_ClearMeshes_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern private static void MeshRendererComponent_ClearMeshes_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="MeshRendererComponent_GetMaterial_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern private static IntPtr MeshRendererComponent_GetMaterial_private(IntPtr self);

        /// <summary>
        /// Receives IntPtr.Zero when the managed material is null.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="MeshRendererComponent_SetMaterial_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern private static void MeshRendererComponent_SetMaterial_private(IntPtr self, IntPtr material);
        #endregion

        #region Properties
        /// <summary>
        /// Set by list and material edits and cleared only during Update. Many edits between frames
        /// cost a single native rebuild.
        /// </summary>
        bool meshesDirty, materialDirty;
        /// <summary>
        /// Null until the first AddMesh, and every reader checks for that. Adding the same mesh
        /// twice stores it twice and subscribes twice. Each RemoveMesh then takes out one entry and
        /// one subscription.
        /// </summary>
        private List<MeshComponent> meshes;
        /// <summary>
        /// Managed reference only. The native side learns of a change on the next Update, through
        /// the material's Handle.
        /// </summary>
        private Material material;

        /// <summary>
        /// Write-only. Update reads the meshesDirty field directly.
        /// </summary>
        private bool MeshesDirty
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { meshesDirty = value; }
        }

        private bool MaterialDirty
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { materialDirty = value; }
        }

        #endregion


        #region Methods

        /// <summary>
        /// mesh must be non-null. It is added to the list before its events are dereferenced.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddMesh(MeshComponent mesh)
        {
            if (meshes == null)
                meshes = new List<MeshComponent>();
            meshes.Add(mesh);
            // A mesh binding to a scene node also schedules a rebuild of the native list on the
            // next Update.
            mesh.SceneNodeBound += Mesh_SceneNodeBound;
            // A destroyed mesh removes itself through this handler, so it is not pushed to the
            // native side again.
            mesh.Destroying += Mesh_Destroying;
            MeshesDirty = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Mesh_SceneNodeBound(object sender, EventArgs e)
        {
            MeshesDirty = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Mesh_Destroying(Component c)
        {
            // The cast holds because this handler is only ever attached to MeshComponent
            // instances, in AddMesh.
            RemoveMesh((MeshComponent)c);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveMesh(MeshComponent mesh)
        {
            // Remove returns false for a mesh that is not listed. Nothing is unsubscribed, and the
            // dirty flag keeps its value, so removing an unknown mesh triggers no rebuild.
            if (meshes != null && meshes.Remove(mesh))
            {
                mesh.SceneNodeBound -= Mesh_SceneNodeBound;
                mesh.Destroying -= Mesh_Destroying;
                MeshesDirty = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearMeshes()
        {
            if (meshes != null)
            {
                // Every handler is detached before Clear. After Clear the meshes could no longer
                // be reached to unsubscribe.
                foreach (var mesh in meshes)
                {
                    mesh.SceneNodeBound -= Mesh_SceneNodeBound;
                    mesh.Destroying -= Mesh_Destroying;
                }
                meshes.Clear();
            }
            // Set even when the list was never created, so the next Update still empties the
            // native list.
            MeshesDirty = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateMeshList()
        {
            // The engine's list is made again from the meshes, in their order.
            ClearMeshes_private();
            if (meshes != null)
            {
                // Each mesh's native pointer comes from its INativeReference.Self, added in list
                // order.
                foreach (var mesh in meshes)
                    AddMesh_private(((INativeReference)mesh).Self);
            }
            // Cleared only after every native call has returned. If one throws, the flag stays
            // true and the next Update retries the whole rebuild.
            MeshesDirty = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update()
        {
            // Order matters: meshes, then material, then the native update, so the update sees
            // both changes.
            if (meshesDirty)
                UpdateMeshList();
            if (materialDirty)
            {
                // Example: with material null this pushes IntPtr.Zero; otherwise it pushes
                // material.Handle.
                Material_private = material != null ? material.Handle : IntPtr.Zero;
                MaterialDirty = false;
            }
            Update_private();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            // Detaches from every mesh's events first, so mesh events no longer call back into
            // this renderer once it is destroyed.
            ClearMeshes();
            base.OnDestroy();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnBeforeRender(RenderInfo renderInfo)
        {
            // The batched sync runs once per render, just before drawing.
            Update();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ConstructNative()
        {
            // InitSelf must run before any of the private native wrappers, because they all read
            // Self.
            InitSelf(MeshRendererComponent_Construct());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Update_private()
        {
            MeshRendererComponent_Update_private(((INativeReference)this).Self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddMesh_private(IntPtr mesh)
        {
            MeshRendererComponent_AddMesh_private(((INativeReference)this).Self, mesh);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ClearMeshes_private()
        {
            MeshRendererComponent_ClearMeshes_private(((INativeReference)this).Self);
        }
        #endregion

        #region Public Members
        [TemplateIgnore(true)]
        public Material Material
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Only the field changes here. Setting it twice before a frame sends just the last
                // value on Update.
                material = value;
                MaterialDirty = true;
            }
        }

        protected IntPtr Material_private
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Unlike Material, this calls the native setter immediately.
                MeshRendererComponent_SetMaterial_private(((INativeReference)this).Self, value);
            }
        }
        #endregion

        #region Fast Access
        /// <summary>
        /// Private static, so one table serves all instances of this class.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion
    }
}
