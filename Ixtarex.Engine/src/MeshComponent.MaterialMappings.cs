using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    public partial class MeshComponent
    {
        /// <summary>
        /// The name of the material mapping that the mesh reports as active; null while it shows
        /// its own materials.
        /// </summary>
        public string ActiveMaterialMapping
        {
            get { return Marshal.PtrToStringAnsi(MeshComponent_GetActiveMaterialMapping_private(nativeObject_)); }
            set { MeshComponent_SetActiveMaterialMapping_private(nativeObject_, value); }
        }

        /// <summary>
        /// True when the mesh's file names a set of materials under that name (a material
        /// mapping, such as "CastShadow").
        /// </summary>
        public bool ContainsMaterialMapping(string name)
        {
            return MeshComponent_ContainsMaterialMapping_private(nativeObject_, name);
        }

        /// <summary>
        /// Shows the materials of the mapping of that name, or the mesh's own ones when none is
        /// given; that mapping becomes the active one.
        /// </summary>
        public void SetMaterials(string mapping = null)
        {
            MeshComponent_SetMaterials_private(nativeObject_, mapping);
            ClearMaterialCache();
        }

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetActiveMaterialMapping_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MeshComponent_GetActiveMaterialMapping_private(IntPtr self);

        [DllImport("__Internal", EntryPoint = "MeshComponent_SetActiveMaterialMapping_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_SetActiveMaterialMapping_private(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string name);

        [DllImport("__Internal", EntryPoint = "MeshComponent_ContainsMaterialMapping_private", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MeshComponent_ContainsMaterialMapping_private(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string name);

        [DllImport("__Internal", EntryPoint = "MeshComponent_SetMaterials_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_SetMaterials_private(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string mapping);
    }
}
