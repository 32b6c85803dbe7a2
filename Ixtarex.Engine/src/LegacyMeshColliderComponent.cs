/*
 * A legacy collider tied to a mesh component and backed by a native object reached through
 * P/Invoke. The native declarations cover construction, destruction, and binding to a mesh node
 * together with a game object. They also cover a CanCreateFrom query on a scene node, a line
 * collision test, and reading and writing the pickable flag. The fields self, autoDestroy and
 * disposed hold the native pointer and its disposal state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Component("Physics/Legacy/Legacy Mesh Collider")]
    public class LegacyMeshColliderComponent : LegacyColliderComponent, IDisposable, INativeReference, IFastAccess
    {
        MeshComponent mesh;

        /// <summary>
        /// Pointer to the native object; TemplateIgnore(true) keeps it out of template data.
        /// </summary>
        [TemplateIgnore(true)]
        IntPtr self;

        Action disposingHandlers;
        bool autoDestroy;
        bool disposed;
        static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Every native entry point uses the Cdecl convention and is resolved from "__Internal",
        /// which means symbols linked into the running executable rather than a separate library.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "LegacyMeshColliderComponent_Destruct", CallingConvention = CallingConvention.Cdecl)]
        static extern void LegacyMeshColliderComponent_Destruct(IntPtr self);

        [DllImport("__Internal", EntryPoint = "LegacyMeshColliderComponent_Construct", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr LegacyMeshColliderComponent_Construct();

        [DllImport("__Internal", EntryPoint = "LegacyMeshColliderComponent_BindToSceneNode_private", CallingConvention = CallingConvention.Cdecl)]
        static extern void LegacyMeshColliderComponent_BindToSceneNode_private(IntPtr self, IntPtr meshNode, IntPtr gameObject);

        /// <summary>
        /// MarshalAs U1 reads the native return value as a one-byte bool rather than the default
        /// four-byte BOOL.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "LegacyMeshColliderComponent_CanCreateFrom_private", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool LegacyMeshColliderComponent_CanCreateFrom_private(IntPtr sceneNode);

        /// <summary>
        /// Besides the line, this call passes three further pointers, for a collision point, a
        /// collision normal and a nearest vertex, and returns a one-byte bool.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "LegacyMeshColliderComponent_CollideWithLine_private", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool LegacyMeshColliderComponent_CollideWithLine_private(IntPtr self, IntPtr line, IntPtr o_collisionPoint, IntPtr o_collisionNormal, IntPtr o_nearestVertex);

        [DllImport("__Internal", EntryPoint = "LegacyMeshColliderComponent_GetPickable", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool LegacyMeshColliderComponent_GetPickable(IntPtr self);

        [DllImport("__Internal", EntryPoint = "LegacyMeshColliderComponent_SetPickable", CallingConvention = CallingConvention.Cdecl)]
        static extern void LegacyMeshColliderComponent_SetPickable(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool pickable);

        public LegacyMeshColliderComponent()
        {
        }

        public LegacyMeshColliderComponent(MeshComponent mesh)
        {
        }

        void this_Disposing()
        {
        }

        void BindToSceneNode(MeshComponent mesh)
        {
        }

        void mesh_SceneNodeBound(object sender, EventArgs e)
        {
        }

        public MeshComponent Mesh { get { return mesh; } protected set {} }

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self { get; }

        protected event Action Disposing
        {
            add {}
            remove {}
        }

        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
        }

        void CloseHandle()
        {
        }

        /// <summary>
        /// Disposal can be reached through the IDisposable interface and through the public
        /// Dispose. Dispose2(bool) is the virtual hook that subclasses can override.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        public void Dispose()
        {
        }

        protected virtual void Dispose2(bool disposing)
        {
        }

        protected virtual void ConstructNative()
        {
        }

        protected void BindToSceneNode_private(IntPtr meshNode, IntPtr gameObject)
        {
        }

        public bool Pickable { set {} }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
