/*
 * Wraps a native billboard object as a scene node component whose settings are held and applied on
 * the native side. ConstructNative gets the native object from BillboardComponent_Construct and
 * hands it to InitSelf. Each setter then forwards its value to a cdecl function bound from
 * "__Internal", passing Self as the target object. Enum settings cross the boundary as plain ints,
 * and vectors cross as a pointer to the setter's own copy of the value. The setters write straight
 * through and never touch the managed fields.
 */
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Registers the component under the "Graphics/Geometry/Billboard" path. All of its behaviour
    /// goes through the native entry points declared below.
    /// </summary>
    [Component(@"Graphics/Geometry/Billboard", false)]
    [KeepInHeadlessMode(false)]
    public class BillboardComponent : SceneNodeComponent, Ixtarex.Aspects.IFastAccess
    {
        private BillboardComponent.TypeEnum type = TypeEnum.None;
        private BillboardOrientation orientation;
        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Creates the native billboard and returns its handle. This is called once, from
        /// ConstructNative, and is the only place a handle comes from in this class.
        /// </summary>
        [global::System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "BillboardComponent_Construct", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern global::System.IntPtr BillboardComponent_Construct();

        /// <summary>
        /// The property is write-only, and it casts the enum to its int value. For example, setting
        /// Type = TypeEnum.UpOnly calls SetBillboardType(2), and native code receives 2.
        /// </summary>
        public TypeEnum Type
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { SetBillboardType((int)value); }
        }

        /// <summary>
        /// The entry points come in get/set pairs. Enum values are read and written as int. The
        /// vector getters take a ret pointer for native code to fill, and the vector setters take a
        /// pointer to the value to read.
        /// </summary>
        [global::System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "BillboardComponent_GetBillboardType", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern int BillboardComponent_GetBillboardType(global::System.IntPtr self);
        [global::System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "BillboardComponent_SetBillboardType", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void BillboardComponent_SetBillboardType(global::System.IntPtr self, int type);
        [global::System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "BillboardComponent_GetBillboardOrientation", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern int BillboardComponent_GetBillboardOrientation(global::System.IntPtr self);
        [global::System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "BillboardComponent_SetBillboardOrientation", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void BillboardComponent_SetBillboardOrientation(global::System.IntPtr self, int orientation);
        [global::System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "BillboardComponent_GetFront", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void BillboardComponent_GetFront(global::System.IntPtr self, global::System.IntPtr ret);
        [global::System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "BillboardComponent_SetFront", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void BillboardComponent_SetFront(global::System.IntPtr self, global::System.IntPtr front);
        [global::System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "BillboardComponent_GetUp", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void BillboardComponent_GetUp(global::System.IntPtr self, global::System.IntPtr ret);
        [global::System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "BillboardComponent_SetUp", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void BillboardComponent_SetUp(global::System.IntPtr self, global::System.IntPtr up);
        [global::System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "BillboardComponent_Update_private", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void BillboardComponent_Update_private(global::System.IntPtr self);

        /// <summary>
        /// Like Type, this is write-only and forwards the enum's underlying int. Because
        /// BillboardOrientation declares no members here, any value has to come from a cast such as
        /// (BillboardOrientation)1, which arrives as 1.
        /// </summary>
        public BillboardOrientation Orientation
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { SetBillboardOrientation((int)value); }
        }

        public override bool IsRenderable
        {
            // Always returns false, since default(bool) is false.
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return default(bool); }
        }

        /// <summary>
        /// Does no managed work before rendering. The native object gets its state only through the
        /// setters and Update_private.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnBeforeRender(RenderInfo renderInfo)
        {
        }

        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void ConstructNative()
        {
            // The returned pointer becomes this component's native handle. Every setter below
            // passes Self as the object to act on, so they all depend on this step having run.
            InitSelf(BillboardComponent_Construct());
        }

        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetBillboardType(int type)
        {
            BillboardComponent_SetBillboardType(((INativeReference)this).Self, type);
        }

        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetBillboardOrientation(int orientation)
        {
            BillboardComponent_SetBillboardOrientation(((INativeReference)this).Self, orientation);
        }

        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void Update_private()
        {
            BillboardComponent_Update_private(((INativeReference)this).Self);
        }

        /// <summary>
        /// The values are fixed because they cross to native code as ints: None is 0, Free is 1 and
        /// UpOnly is 2. Reordering or renumbering them changes what the native side receives.
        /// </summary>
        public enum TypeEnum
        {
            None = 0,
            Free = 1,
            UpOnly = 2
        }

        /// <summary>
        /// Write-only. The pointer refers to the setter's own value parameter, so it stays valid
        /// only for the duration of the native call and must not be kept past it. Taking &amp;value
        /// requires Vector3 to be an unmanaged struct.
        /// </summary>
        public Vector3 Front
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { unsafe { BillboardComponent_SetFront(((INativeReference)this).Self, (global::System.IntPtr)(&value)); } }
        }

        /// <summary>
        /// Passes the up vector the same way as Front. The address of the local value parameter is
        /// valid only until BillboardComponent_SetUp returns.
        /// </summary>
        public Vector3 Up
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { unsafe { BillboardComponent_SetUp(((INativeReference)this).Self, (global::System.IntPtr)(&value)); } }
        }

        /// <summary>
        /// Explicit interface implementation: it is only callable through a
        /// Ixtarex.Aspects.IFastAccess reference, not on a BillboardComponent variable.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }

    /// <summary>
    /// How a billboard turns to the camera, by the renderer's numbering (it crosses as an int).
    /// </summary>
    public enum BillboardOrientation
    {
    }
}
