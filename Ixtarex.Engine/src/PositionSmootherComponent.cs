/*
 * Wraps a native position-smoothing object whose pointer is kept in self. ConstructNative creates
 * the native object and stores its pointer through InitSelf. After that, OnStart and OnPostUpdate
 * pass the owning game object's native pointer to the native side. Each post-update also passes
 * the world's frame delta, its constant delta and the flag set through SmoothRotation. Dispose2
 * destroys the native object once, empties the Disposing event and frees the shared temporary
 * vector buffers, and both Dispose and the explicit IDisposable.Dispose end there.
 */
using Ixtarex.Templates;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Ixtarex.Engine;
using MonoTouch;
namespace Ixtarex.Engine
{
    [Component("Animation/Position Smoother")]
    public  class PositionSmootherComponent : Component , IDisposable, INativeReference, Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// This can only be set, through SmoothRotation, and it is read on every OnPostUpdate, so a
        /// change reaches the native side on the next post-update call. It defaults to off.
        /// </summary>
        private System.Boolean smoothRotation = false;

        /// <summary>
        /// This is the native object pointer. It is IntPtr.Zero until ConstructNative runs, and
        /// again after Dispose2 has destroyed the object.
        /// </summary>
        [TemplateIgnore(true)]
        private IntPtr self;

        [TemplateIgnore(true)]
        IntPtr Ixtarex.Engine.INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return self;
            }
        }

        /// <summary>
        /// Dispose2 strips every handler from this event, one per pass, until it is null.
        /// </summary>
        protected event System.Action Disposing;

        private Boolean autoDestroy;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, System.Boolean autoDestroy = true)
        {
            this.self = _self;
            this.autoDestroy = autoDestroy;
        }

        /// <summary>
        /// CloseHandle or Dispose2 sets this flag, and once it is true both return at their first
        /// check. After that neither the native destructor nor the buffer frees run again.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// This frees the temporary buffers and marks the object disposed without calling the
        /// native destructor. After it runs, Dispose2 returns at its first check and leaves self as
        /// it is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            if (disposed) return;
            VectorComponent.FreeTempVec3();
            VectorComponent.FreeTempVec4();
            VectorComponent.FreeTempColor();
            
            disposed = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            // Unlike the public Dispose, this skips both the debug assertion and SuppressFinalize.
            Dispose2(true);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
       		// In debug builds a second Dispose fails here. The message is the native pointer as
       		// text, which reads 0 once Dispose2 has cleared it.
       		Debug.Assert(!disposed, ""+(this as Ixtarex.Engine.INativeReference).Self);
			Dispose2(true);

			// Cleanup has already been done, so the runtime is told not to finalize this object.
			GC.SuppressFinalize(this);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(System.Boolean disposing)
        {
            if (disposed) return;
            // Zeroing self right after the native destructor stops the same pointer from being
            // destroyed or used again.
            if (self != IntPtr.Zero) { PositionSmootherComponent_Destruct(self); self = IntPtr.Zero; }
            // Each pass takes the first handler of the invocation list and removes it without
            // invoking it, until the event is null.
            while (Disposing != null)
            {
                Delegate d = Disposing.GetInvocationList()[0];
                Disposing -= (System.Action)d;
            }
            VectorComponent.FreeTempVec3();
            VectorComponent.FreeTempVec4();
            VectorComponent.FreeTempColor();
            disposed = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative()
        {
            // The pointer from the native constructor is stored with autoDestroy left at its
            // default of true.
            IntPtr nativePtr = PositionSmootherComponent_Construct();
            InitSelf(nativePtr);
         }
          
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void PositionSmootherComponent_Destruct(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr PositionSmootherComponent_Construct();
    
        public bool SmoothRotation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.smoothRotation = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            // gameObject.Self is the owning game object's native pointer. It is handed on together
            // with this component's own pointer.
            OnStart(gameObject.Self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnPostUpdate()
        {
            // Both time values are read from World at the moment of the call, so the native side
            // always gets the current frame's deltas.
            OnPostUpdate(gameObject.Self, World.DeltaTime, World.ConstantDeltaTime, smoothRotation);
        }
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void PositionSmootherComponent_OnStart(IntPtr self, IntPtr gameObject);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnStart(IntPtr gameObject)
    {
        PositionSmootherComponent_OnStart(self, gameObject);
    }
    /// <summary>
    /// U1 marshals the flag as a single byte, which matches a one-byte native bool rather than the
    /// default four-byte BOOL.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void PositionSmootherComponent_OnPostUpdate(IntPtr self, IntPtr gameObject, System.Single deltaTime, System.Single constantDeltaTime, [MarshalAs(UnmanagedType.U1)] System.Boolean smoothRotation);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnPostUpdate(IntPtr gameObject, System.Single deltaTime, System.Single constantDeltaTime, [MarshalAs(UnmanagedType.U1)] System.Boolean smoothRotation)
    {
        PositionSmootherComponent_OnPostUpdate(self, gameObject, deltaTime, constantDeltaTime, smoothRotation);
    }
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, System.Int32> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(Int32 token, Int32 level, System.Object value)
        {
        }
    }
}
