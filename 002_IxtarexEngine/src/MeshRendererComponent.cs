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
        /// __Internal makes Mono look the symbol up in the running executable instead of a separate
        /// library. EntryPoint fixes the exported name, so the managed method may be renamed but
        /// the string must match the native export exactly. Cdecl must agree with the native
        /// declaration, or the stack is corrupted on 32-bit x86.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="MeshRendererComponent_Construct"), MethodImpl(MethodImplOptions.NoInlining)]
        extern private static IntPtr MeshRendererComponent_Construct();

        /// <summary>
        /// The self handle crosses as a raw IntPtr, so the runtime neither keeps the native object
        /// alive nor frees it.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="MeshRendererComponent_Update_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern private static void MeshRendererComponent_Update_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="MeshRendererComponent_AddMesh_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern private static void MeshRendererComponent_AddMesh_private(IntPtr self, IntPtr mesh);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="MeshRendererComponent_ClearMeshes_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern private static void MeshRendererComponent_ClearMeshes_private(IntPtr self);

        /// <summary>
        /// Materials cross the boundary as raw pointers too; the IntPtr returned here is not a
        /// managed Material and must not be treated as one.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="MeshRendererComponent_GetMaterial_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern private static IntPtr MeshRendererComponent_GetMaterial_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="MeshRendererComponent_SetMaterial_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern private static void MeshRendererComponent_SetMaterial_private(IntPtr self, IntPtr material);
        #endregion

        #region Properties
        bool meshesDirty, materialDirty;
        /// <summary>
        /// Holds MeshComponent instances only; the renderer itself is a SceneNodeComponent, not a
        /// mesh.
        /// </summary>
        private List<MeshComponent> meshes;
        private Material material;

        private bool MeshesDirty
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        private bool MaterialDirty
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        #endregion


        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddMesh(MeshComponent mesh)
        {
        }

        /// <summary>
        /// The signature matches EventHandler, so this can be subscribed to any standard event.
        /// Mesh_Destroying takes the Component instead, which is a different delegate shape.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Mesh_SceneNodeBound(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Mesh_Destroying(Component c)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveMesh(MeshComponent mesh)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearMeshes()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateMeshList()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnBeforeRender(RenderInfo renderInfo)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ConstructNative()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Update_private()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddMesh_private(IntPtr mesh)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ClearMeshes_private()
        {
        }
        #endregion

        #region Public Members
        [TemplateIgnore(true)]
        public Material Material
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Protected counterpart of Material that takes a native pointer instead of a managed
        /// Material.
        /// </summary>
        protected IntPtr Material_private
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        #endregion

        #region Fast Access
        /// <summary>
        /// Private static, so this map belongs to MeshRendererComponent alone and is shared by all
        /// its instances.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion
    }
}
