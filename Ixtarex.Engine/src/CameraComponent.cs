/*
 * Wraps one native camera object as a scene node component and forwards most of its properties and
 * methods through Cdecl P/Invoke calls into "__Internal", passing Native.ToNative(this) as the
 * self argument. ConstructNative creates the native camera, stores its handle in the inherited
 * _nativeObjectPtr and then registers a release hook. OnCreate and OnDestroy add the component to
 * CameraComponentPool and remove it again, while OnActivate and OnDeactivate set and clear
 * World.MainCamera. Values that are not plain scalars cross the boundary as pointers to managed
 * copies. ScreenPointToRay reads Near and Far from native code and calls ScreenToWorldPoint once
 * at each depth.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using System;
using System.Collections.Generic;
using Ixtarex.Collections;

namespace Ixtarex.Engine {
    /// <summary>
    /// Registered as the "Graphics/Camera" component; each instance holds one native camera created
    /// in ConstructNative and sits in CameraComponentPool between OnCreate and OnDestroy.
    /// </summary>
    [KeepInHeadlessMode(false)]
    [Scriptable]
    [Component("Graphics/Camera", false)]
    public class CameraComponent : SceneNodeComponent, IFastAccess {
        private static Dictionary<FastTokenKey, int> __FastAccessMap;


        [MethodImpl (MethodImplOptions.NoInlining)]
        protected override void OnCreate () {
            base.OnCreate();
            // Base creation runs first and pool registration last; OnDestroy reverses the order,
            // so pool membership spans the time between the two base calls.
            CameraComponentPool.Instance.Add(this);
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        protected override void OnDestroy () {
            // Taken out of the pool before the base class tears the component down, so the pool
            // does not hold it during base teardown.
            CameraComponentPool.Instance.Remove(this);
            base.OnDestroy();
        }

        /// <summary>
        /// The ray from the camera through a screen point (pixels), from the near plane towards
        /// the far one.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public Ray3 ScreenPointToRay (Ixtarex.Engine.Vector3 screenPoint) {
            // Only X and Y are used and the Z of screenPoint is dropped, because the depth of each
            // end of the ray is chosen below from Near and Far.
            Ixtarex.Engine.Vector2 screenPosition = new Ixtarex.Engine.Vector2(screenPoint.X, screenPoint.Y);
            // Unprojects the same pixel twice, once at the near depth and once at the far one, so
            // both ends lie on the line of sight through that pixel; Near and Far are read from
            // native code on each call.
            Ixtarex.Engine.Vector3 near = ScreenToWorldPoint(screenPosition, Near), far = ScreenToWorldPoint(screenPosition, Far);
            // The direction is far minus near, and its length is the distance between the two
            // points; for example, near (0, 0, 1) and far (0, 0, 100) give origin (0, 0, 1) and
            // direction (0, 0, 99).
            return new Ray3(near, far - near);
        }


        /// <summary>
        /// The camera activated last is the world's main camera, the one the render chain draws
        /// with; deactivated, it is no longer.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public override void OnActivate () {
            // Assigns without checking for another main camera, so activating a second camera
            // replaces the first.
            World.MainCamera = this;
        }


        [MethodImpl (MethodImplOptions.NoInlining)]
        public override void OnDeactivate () {
            // Clears only while this camera is still the main one: if A is activated, then B, and
            // then A is deactivated, the check fails for A and B stays main.
            if (World.MainCamera == this)
                World.MainCamera = null;
        }


        [MethodImpl (MethodImplOptions.NoInlining)]
        public override void OnBeforeRender (RenderInfo renderInfo) {
        }


        /// <summary>
        /// Sent to native code as its int value through SetFOVMode, where Horizontal is 0 and
        /// Vertical is 1.
        /// </summary>
        public enum FOVModeType : int {
            Horizontal = 0,
            Vertical = 1
        }

        /// <summary>
        /// Bit values for ApplyTransform: Projection is 1 and View is 2, and All is 3, which equals
        /// Projection | View, so All covers both bits.
        /// </summary>
        public enum CameraTransformBit : int {
            Projection = 1,
            View = 2,
            All = 3
        }
        /// <summary>
        /// Creates the native camera and returns its handle; ConstructNative is the caller in this
        /// file.
        /// </summary>
        [DllImport("__Internal",
        EntryPoint = "CameraComponent_Construct",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern nint CameraComponent_Construct();

        /// <summary>
        /// The native camera object the component holds.
        /// </summary>
        private IntPtr SelfPtr
        {
            // Reads and writes the handle field inherited from the base class; ConstructNative is
            // where it gets set.
            get { return this._nativeObjectPtr; }
            set { this._nativeObjectPtr = value; }
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        protected override void ConstructNative() {
            // The handle is stored before RegisterReleaseHook(this) runs, so the component already
            // carries its native pointer when it is handed to the hook.
            this.SelfPtr = CameraComponent_Construct();
            Native.RegisterReleaseHook(this);
        }

        [DllImport("__Internal",
        EntryPoint = "CameraComponent_GetRenderCameraSceneNode_private",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern nint CameraComponent_GetRenderCameraSceneNode_private(nint self);
        /// <summary>
        /// Returns a raw native pointer fetched on every read; nothing in this class caches it or
        /// wraps it in a managed object.
        /// </summary>
        public nint RenderCameraSceneNode
        {
            [MethodImpl (MethodImplOptions.NoInlining)]
            get {
                return CameraComponent.CameraComponent_GetRenderCameraSceneNode_private(Native.ToNative(this));
            }
        }


        [DllImport("__Internal",
        EntryPoint = "CameraComponent_OnBeforeRender_private",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_OnBeforeRender_private(nint self);

        /// <summary>
        /// Forwards to the native before-render routine. Because it is protected, derived
        /// components can reach it but outside callers cannot.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        protected void OnBeforeRender_private() {
            CameraComponent.CameraComponent_OnBeforeRender_private(Native.ToNative(this));
        }


        [DllImport("__Internal",
        EntryPoint = "CameraComponent_RecalculateMatrices",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_RecalculateMatrices(nint self);

        /// <summary>
        /// Asks native code to rebuild the camera matrices; the matrix properties below are each
        /// read through their own native getter.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public void RecalculateMatrices () {
            CameraComponent.CameraComponent_RecalculateMatrices(Native.ToNative(this));
        }

        [DllImport("__Internal",
        EntryPoint = "CameraComponent_SetNear_private",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_SetNear_private(nint self, float value);

        [DllImport("__Internal",
        EntryPoint = "CameraComponent_GetNear_private",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern float CameraComponent_GetNear_private(nint self);
        /// <summary>
        /// Write-only; the public Near property reads through the native getter directly and writes
        /// through this setter.
        /// </summary>
        protected float Near_private
        {
            [MethodImpl (MethodImplOptions.NoInlining)]
            set {
                CameraComponent.CameraComponent_SetNear_private(Native.ToNative(this), (value));
            }
        }


        [DllImport("__Internal",
        EntryPoint = "CameraComponent_SetFar_private",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_SetFar_private(nint self, float value);

        [DllImport("__Internal",
        EntryPoint = "CameraComponent_GetFar_private",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern float CameraComponent_GetFar_private(nint self);
        /// <summary>
        /// Write-only counterpart for Far, split the same way as Near_private.
        /// </summary>
        protected float Far_private
        {
            [MethodImpl (MethodImplOptions.NoInlining)]
            set {
                CameraComponent.CameraComponent_SetFar_private(Native.ToNative(this), (value));
            }
        }


        [DllImport("__Internal",
        EntryPoint = "CameraComponent_GetAspectRatio",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern float CameraComponent_GetAspectRatio(nint self);

        [DllImport("__Internal",
        EntryPoint = "CameraComponent_SetAspectRatio",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_SetAspectRatio(nint self, float value);
        /// <summary>
        /// Both accessors call native code each time, so there is no managed copy that could drift
        /// from the native value.
        /// </summary>
        public float AspectRatio
        {
            [MethodImpl (MethodImplOptions.NoInlining)]
            get {
                return CameraComponent.CameraComponent_GetAspectRatio(Native.ToNative(this));
            }
            [MethodImpl (MethodImplOptions.NoInlining)]
            set {
                CameraComponent.CameraComponent_SetAspectRatio(Native.ToNative(this), (value));
            }
        }


        [DllImport("__Internal",
        EntryPoint = "CameraComponent_SetFOVMode",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_SetFOVMode(nint self, CameraComponent.FOVModeType value);

        [DllImport("__Internal",
        EntryPoint = "CameraComponent_GetFOVMode",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern CameraComponent.FOVModeType CameraComponent_GetFOVMode(nint self);
        /// <summary>
        /// Write-only; the enum is passed to native code as its underlying int.
        /// </summary>
        public CameraComponent.FOVModeType FOVMode
        {
            [MethodImpl (MethodImplOptions.NoInlining)]
            set {
                CameraComponent.CameraComponent_SetFOVMode(Native.ToNative(this), (value));
            }
        }


        [DllImport("__Internal",
        EntryPoint = "CameraComponent_SetFOV_private",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_SetFOV_private(nint self, float value);

        [DllImport("__Internal",
        EntryPoint = "CameraComponent_GetFOV_private",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern float CameraComponent_GetFOV_private(nint self);
        /// <summary>
        /// Raw float form of the field of view; the public FOV property wraps it in an Angle.
        /// </summary>
        protected float FOV_private
        {
            [MethodImpl (MethodImplOptions.NoInlining)]
            get {
                return CameraComponent.CameraComponent_GetFOV_private(Native.ToNative(this));
            }
            [MethodImpl (MethodImplOptions.NoInlining)]
            set {
                CameraComponent.CameraComponent_SetFOV_private(Native.ToNative(this), (value));
            }
        }


        [DllImport("__Internal",
        EntryPoint = "CameraComponent_SetClear",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_SetClear(nint self, [MarshalAs(UnmanagedType.U1)] bool value);

        [DllImport("__Internal",
        EntryPoint = "CameraComponent_GetClear",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs (UnmanagedType.U1)]
        private static extern bool CameraComponent_GetClear(nint self);
        /// <summary>
        /// Write-only; the bool crosses as a single byte, because both the setter and getter
        /// imports marshal it as UnmanagedType.U1.
        /// </summary>
        public bool Clear
        {
            [MethodImpl (MethodImplOptions.NoInlining)]
            set {
                CameraComponent.CameraComponent_SetClear(Native.ToNative(this), value);
            }
        }


        [DllImport("__Internal",
        EntryPoint = "CameraComponent_SetClearColor",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_SetClearColor(nint self, nint value);

        [DllImport("__Internal",
        EntryPoint = "CameraComponent_GetClearColor",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_GetClearColor(nint self, nint ret);
        /// <summary>
        /// Write-only; the color is handed over as the native pointer that Native.ToNative(value)
        /// produces, not by value.
        /// </summary>
        public Ixtarex.Engine.Color ClearColor
        {
            [MethodImpl (MethodImplOptions.NoInlining)]
            set {
                CameraComponent.CameraComponent_SetClearColor(Native.ToNative(this), Native.ToNative(value));
            }
        }


        [DllImport("__Internal",
        EntryPoint = "CameraComponent_SetIsOrthogonal",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_SetIsOrthogonal(nint self, [MarshalAs(UnmanagedType.U1)] bool value);

        [DllImport("__Internal",
        EntryPoint = "CameraComponent_GetIsOrthogonal",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs (UnmanagedType.U1)]
        private static extern bool CameraComponent_GetIsOrthogonal(nint self);
        /// <summary>
        /// Write-only flag, marshaled as one byte in the same way as Clear.
        /// </summary>
        public bool IsOrthogonal
        {
            [MethodImpl (MethodImplOptions.NoInlining)]
            set {
                CameraComponent.CameraComponent_SetIsOrthogonal(Native.ToNative(this), value);
            }
        }


        [DllImport("__Internal",
        EntryPoint = "CameraComponent_SetMagnification",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_SetMagnification(nint self, float value);

        [DllImport("__Internal",
        EntryPoint = "CameraComponent_GetMagnification",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern float CameraComponent_GetMagnification(nint self);
        /// <summary>
        /// Write-only; the float is passed to native code unchanged.
        /// </summary>
        public float Magnification
        {
            [MethodImpl (MethodImplOptions.NoInlining)]
            set {
                CameraComponent.CameraComponent_SetMagnification(Native.ToNative(this), (value));
            }
        }


        [DllImport("__Internal",
        EntryPoint = "CameraComponent_GetProjection",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern Matrix4 CameraComponent_GetProjection(nint self);
        /// <summary>
        /// Each read is a fresh native call that returns the matrix by value.
        /// </summary>
        public Matrix4 Projection
        {
            [MethodImpl (MethodImplOptions.NoInlining)]
            get {
                return CameraComponent.CameraComponent_GetProjection(Native.ToNative(this));
            }
        }


        [DllImport("__Internal",
        EntryPoint = "CameraComponent_GetView",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern Matrix4 CameraComponent_GetView(nint self);
        public Matrix4 View
        {
            [MethodImpl (MethodImplOptions.NoInlining)]
            get {
                return CameraComponent.CameraComponent_GetView(Native.ToNative(this));
            }
        }


        [DllImport("__Internal",
        EntryPoint = "CameraComponent_GetViewProjection",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern Matrix4 CameraComponent_GetViewProjection(nint self);
        /// <summary>
        /// Fetched as one native value rather than multiplied here from View and Projection.
        /// </summary>
        public Matrix4 ViewProjection
        {
            [MethodImpl (MethodImplOptions.NoInlining)]
            get {
                return CameraComponent.CameraComponent_GetViewProjection(Native.ToNative(this));
            }
        }


        [DllImport("__Internal",
        EntryPoint = "CameraComponent_GetViewProjectionInverse",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern Matrix4 CameraComponent_GetViewProjectionInverse(nint self);
        public Matrix4 ViewProjectionInverse
        {
            [MethodImpl (MethodImplOptions.NoInlining)]
            get {
                return CameraComponent.CameraComponent_GetViewProjectionInverse(Native.ToNative(this));
            }
        }


        [DllImport("__Internal",
        EntryPoint = "CameraComponent_GetProjectionInverse",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern Matrix4 CameraComponent_GetProjectionInverse(nint self);
        /// <summary>
        /// Like the other matrix getters, this holds no managed state and crosses into native code
        /// on every read.
        /// </summary>
        public Matrix4 ProjectionInverse
        {
            [MethodImpl (MethodImplOptions.NoInlining)]
            get {
                return CameraComponent.CameraComponent_GetProjectionInverse(Native.ToNative(this));
            }
        }

        /// <summary>
        /// The pointer-argument imports follow one pattern: inputs point at caller-held values, and
        /// ret points at storage that native code fills.
        /// </summary>
        [DllImport("__Internal",
        EntryPoint = "CameraComponent_ScreenRatioToWorld",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_ScreenRatioToWorld(nint self, nint screenRatio, nint ret);

        /// <summary>
        /// Takes the pixel position with depth in Z, the viewport size in pixels and a pointer for
        /// the world-space result.
        /// </summary>
        [DllImport("__Internal",
        EntryPoint = "CameraComponent_ScreenToWorld",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_ScreenToWorld(nint self, nint screenPosition, nint screenSize, nint ret);

        /// <summary>
        /// The world point under a screen position (pixels, over the viewport's pixel size) at that
        /// depth from the camera, through the native ScreenToWorld; the values cross as pointers to
        /// copies, the same way ClearColor does.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public Ixtarex.Engine.Vector3 ScreenToWorldPoint (Ixtarex.Engine.Vector2 screenPosition, float depth) {
            // The locals live on the stack, so their addresses can be taken without fixed; those
            // pointers stay valid only while this method runs.
            unsafe {
                // Packs depth into Z so that one pointer carries both the pixel position and the
                // distance.
                Ixtarex.Engine.Vector3 screen = new Ixtarex.Engine.Vector3(screenPosition.X, screenPosition.Y, depth);
                // The viewport size is read from PlatformInfo on every call, so the result follows
                // the current viewport rather than a size captured earlier.
                Ixtarex.Engine.Vector2 screenSize = new Ixtarex.Engine.Vector2(PlatformInfo.ViewportPixelWidth, PlatformInfo.ViewportPixelHeight);
                // Left unassigned in C#; the native call writes the result through its address
                // before it is returned.
                Ixtarex.Engine.Vector3 ret;
                CameraComponent.CameraComponent_ScreenToWorld(Native.ToNative(this), (IntPtr)(&screen), (IntPtr)(&screenSize), (IntPtr)(&ret));
                return ret;
            }
        }

        [DllImport("__Internal",
        EntryPoint = "CameraComponent_WorldToScreen",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_WorldToScreen(nint self, nint worldPosition, nint screenSize, nint ret);

        /// <summary>
        /// Returns nothing, unlike WorldToScreenRatio0 below, which also reports whether the point
        /// is in front.
        /// </summary>
        [DllImport("__Internal",
        EntryPoint = "CameraComponent_WorldToScreenRatio",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_WorldToScreenRatio(nint self, nint worldPosition, nint ret);

        [DllImport("__Internal",
        EntryPoint = "CameraComponent_WorldToView",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_WorldToView(nint self, nint worldPosition, nint ret);

        [DllImport("__Internal",
        EntryPoint = "CameraComponent_ViewToWorld",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_ViewToWorld(nint self, nint viewPosition, nint ret);


        [MethodImpl (MethodImplOptions.NoInlining)]
        public void Move (float right, float up, float forward, bool lockPlane = false) {
        }

        /// <summary>
        /// Variant of WorldToScreen that also returns a bool marshaled as one byte.
        /// </summary>
        [DllImport("__Internal",
        EntryPoint = "CameraComponent_WorldToScreen0",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs (UnmanagedType.U1)]
        private static extern bool CameraComponent_WorldToScreen0(nint self, nint worldPosition, nint screenSize, nint screenPos);

        /// <summary>
        /// Called by WorldToScreenRatio; its bool result becomes the in-front flag.
        /// </summary>
        [DllImport("__Internal",
        EntryPoint = "CameraComponent_WorldToScreenRatio0",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs (UnmanagedType.U1)]
        private static extern bool CameraComponent_WorldToScreenRatio0(nint self, nint worldPosition, nint screenPos);

        /// <summary>
        /// Where a world point shows on the view, as ratios of its width and height from the top
        /// left (0 to 1 inside it), through the native WorldToScreenRatio; false when the point is
        /// behind the camera.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public bool WorldToScreenRatio (Ixtarex.Engine.Vector3 worldPosition, out Ixtarex.Engine.Vector2 screenRatio) {
            // screenRatio is an out parameter, and C# cannot take its address without fixed, so
            // native code writes into the local ratio, which is copied out afterwards.
            unsafe {
                Ixtarex.Engine.Vector2 ratio;
                // &worldPosition points at this method's own by-value copy of the argument. A
                // point at the centre of the view comes back as (0.5, 0.5) under the ratio scheme
                // described above.
                bool inFront = CameraComponent.CameraComponent_WorldToScreenRatio0(Native.ToNative(this), (IntPtr)(&worldPosition), (IntPtr)(&ratio));
                screenRatio = ratio;
                // screenRatio is assigned on both outcomes, so the returned flag, not the vector,
                // tells whether the point is in front of the camera.
                return inFront;
            }
        }

        /// <summary>
        /// The camera's basis vectors come back through ret pointers, as the screen conversions do.
        /// </summary>
        [DllImport("__Internal",
        EntryPoint = "CameraComponent_GetRightVector",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_GetRightVector(nint self, nint ret);

        [DllImport("__Internal",
        EntryPoint = "CameraComponent_GetUpVector",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_GetUpVector(nint self, nint ret);

        [DllImport("__Internal",
        EntryPoint = "CameraComponent_GetFrontVector",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_GetFrontVector(nint self, nint ret);

        [DllImport("__Internal",
        EntryPoint = "CameraComponent_WorldToScreenRatio1",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_WorldToScreenRatio1(nint self, nint worldPosition, nint screenDisplacement, nint ret);

        /// <summary>
        /// Takes a pointer to a position and returns the width directly as a float.
        /// </summary>
        [DllImport("__Internal",
        EntryPoint = "CameraComponent_GetFrustumWidth",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern float CameraComponent_GetFrustumWidth(nint self, nint pos);

        /// <summary>
        /// The bool result is marshaled as one byte.
        /// </summary>
        [DllImport("__Internal",
        EntryPoint = "CameraComponent_IsInFrustumCone",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs (UnmanagedType.U1)]
        private static extern bool CameraComponent_IsInFrustumCone(nint self, nint point);


        [MethodImpl (MethodImplOptions.NoInlining)]
        public void SetYawPitch (Ixtarex.Engine.Angle yaw, Ixtarex.Engine.Angle pitch) {
        }


        [MethodImpl (MethodImplOptions.NoInlining)]
        public void Orbit (Ixtarex.Engine.Vector3 aroundPoint, Ixtarex.Engine.Angle yaw, Ixtarex.Engine.Angle pitch, Ixtarex.Engine.Angle maxPitch) {
        }


        /// <summary>
        /// Round-trips through the raw float: the getter builds a new Angle from FOV_private and
        /// the setter stores value.Raw, so a read after a write gives an Angle with the same raw
        /// value.
        /// </summary>
        public Ixtarex.Engine.Angle FOV
        {
            [MethodImpl (MethodImplOptions.NoInlining)]
            get {
                return new Ixtarex.Engine.Angle(FOV_private);
            }
            [MethodImpl (MethodImplOptions.NoInlining)]
            set {
                FOV_private = value.Raw;
            }
        }


        [MethodImpl (MethodImplOptions.NoInlining)]
        public void LookAt (Ixtarex.Engine.Vector3 point, Ixtarex.Engine.Vector3 up) {
        }


        /// <summary>
        /// Reads the native near value through the native getter and writes it through the
        /// protected Near_private setter; ScreenPointToRay uses it as the depth of the ray origin.
        /// </summary>
        public float Near
        {
            [MethodImpl (MethodImplOptions.NoInlining)]
            get {
                return CameraComponent.CameraComponent_GetNear_private(Native.ToNative(this));
            }
            [MethodImpl (MethodImplOptions.NoInlining)]
            set {
                Near_private = value;
            }
        }


        /// <summary>
        /// Counterpart of Near for the far value; ScreenPointToRay uses it as the depth of the
        /// ray's far end.
        /// </summary>
        public float Far
        {
            [MethodImpl (MethodImplOptions.NoInlining)]
            get {
                return CameraComponent.CameraComponent_GetFar_private(Native.ToNative(this));
            }
            [MethodImpl (MethodImplOptions.NoInlining)]
            set {
                Far_private = value;
            }
        }

        /// <summary>
        /// Begin and End imports for the first-person and isometric modes; the managed wrappers
        /// below pass their arguments through unchanged.
        /// </summary>
        [DllImport("__Internal",
        EntryPoint = "CameraComponent_BeginFirstPersonView",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_BeginFirstPersonView(nint self, float fov);

        [DllImport("__Internal",
        EntryPoint = "CameraComponent_EndFirstPersonView",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_EndFirstPersonView(nint self);

        [DllImport("__Internal",
        EntryPoint = "CameraComponent_BeginIsometricView",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_BeginIsometricView(nint self, float width, float height);

        [DllImport("__Internal",
        EntryPoint = "CameraComponent_EndIsometricView",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_EndIsometricView(nint self);


        /// <summary>
        /// fov is a plain float handed over as is, unlike the FOV property, which takes an Angle
        /// and stores its Raw value.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public void BeginFirstPersonView (float fov) {
            CameraComponent.CameraComponent_BeginFirstPersonView(Native.ToNative(this), fov);
        }


        /// <summary>
        /// Carries only the handle; the managed side keeps no state that pairs this call with
        /// BeginFirstPersonView.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public void EndFirstPersonView () {
            CameraComponent.CameraComponent_EndFirstPersonView(Native.ToNative(this));
        }


        /// <summary>
        /// Width and height go to native code unchanged, with no checks here for zero or negative
        /// values.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public void BeginIsometricView (float width, float height) {
            CameraComponent.CameraComponent_BeginIsometricView(Native.ToNative(this), width, height);
        }


        /// <summary>
        /// Like EndFirstPersonView, it passes only the handle, and the managed side does not track
        /// whether an isometric view was begun.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public void EndIsometricView () {
            CameraComponent.CameraComponent_EndIsometricView(Native.ToNative(this));
        }

        /// <summary>
        /// The offset imports exchange the vector through pointers.
        /// </summary>
        [DllImport("__Internal",
        EntryPoint = "CameraComponent_GetProjectionOffset_private",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_GetProjectionOffset_private(nint self, nint ret);

        [DllImport("__Internal",
        EntryPoint = "CameraComponent_SetProjectionOffset_private",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_SetProjectionOffset_private(nint self, nint value);

        [MethodImpl (MethodImplOptions.NoInlining)]
        public void SetProjectionOffset (Ixtarex.Engine.Vector2 offset) {
        }


        /// <summary>
        /// Returns a raw native pointer.
        /// </summary>
        [DllImport("__Internal",
        EntryPoint = "CameraComponent_GetFrustumCoord_private",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern nint CameraComponent_GetFrustumCoord_private(nint self);

        /// <summary>
        /// Write-only; the vector is converted with Native.ToNative(value) before it is passed, the
        /// same route that ClearColor takes.
        /// </summary>
        protected Ixtarex.Engine.Vector2 ProjectionOffset_private
        {
            [MethodImpl (MethodImplOptions.NoInlining)]
            set {
                CameraComponent.CameraComponent_SetProjectionOffset_private(Native.ToNative(this), Native.ToNative(value));
            }
        }


        [DllImport("__Internal",
        EntryPoint = "CameraComponent_ApplyTransform",
        CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void CameraComponent_ApplyTransform(nint self, CameraComponent.CameraTransformBit transformBits);

        /// <summary>
        /// Passes the bit set to native code as its int value; for example, View alone sends 2,
        /// while All sends 3.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public void ApplyTransform (CameraComponent.CameraTransformBit transformBits) {
            CameraComponent.CameraComponent_ApplyTransform(Native.ToNative(this), transformBits);
        }


        public bool Main
        {
            [MethodImpl (MethodImplOptions.NoInlining)]
            set {
            }
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value) {
        }
    }
}
