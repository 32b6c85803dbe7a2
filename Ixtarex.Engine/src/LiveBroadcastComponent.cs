/*
 * Controls a native live broadcast and can create a native object bound to an instance id.
 * Starting, pausing, resuming and stopping are static calls that pass no handle, so they act on
 * native state rather than on any object this class holds. ConstructNative builds the native
 * object and stores it through InitSelf with autoDestroy false. That attaches a destroy handler,
 * but Dispose2 then never runs it, so disposal leaves the native object alive. The public
 * constructor does not call ConstructNative, so a plain instance keeps a zero handle until a
 * subclass calls it.
 */
namespace Ixtarex.Engine
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Ixtarex.Templates;
    
    public unsafe class LiveBroadcastComponent : IDisposable, INativeReference
    {
        
        [TemplateIgnore(true)]
        #region Fields - private
        private IntPtr self = IntPtr.Zero;
        private Action disposingHandlers;
        private Boolean autoDestroy;
        #endregion
        
        #region Fields - private
        private Boolean disposed;
        #endregion
        
        #region DllImports
        [DllImport("__Internal", EntryPoint="LiveBroadcastComponent_Destruct", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LiveBroadcastComponent_Destruct(IntPtr self);
        
        /// <summary>
        /// Returns the handle that ConstructNative stores; the instance id is passed through
        /// unchanged.
        /// </summary>
        [DllImport("__Internal", EntryPoint="LiveBroadcastComponent_Construct", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr LiveBroadcastComponent_Construct(Int32 instanceId);
        
        /// <summary>
        /// Takes no handle, so the result does not depend on which instance, if any, exists.
        /// </summary>
        [DllImport("__Internal", EntryPoint="LiveBroadcastComponent_StartLiveBroadcast", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LiveBroadcastComponent_StartLiveBroadcast();
        
        [DllImport("__Internal", EntryPoint="LiveBroadcastComponent_PauseLiveBroadcast", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LiveBroadcastComponent_PauseLiveBroadcast();
        
        [DllImport("__Internal", EntryPoint="LiveBroadcastComponent_ResumeLiveBroadcast", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LiveBroadcastComponent_ResumeLiveBroadcast();
        
        [DllImport("__Internal", EntryPoint="LiveBroadcastComponent_StopLiveBroadcast", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LiveBroadcastComponent_StopLiveBroadcast();
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, Boolean autoDestroy = true)
        {
            this.self = _self;
            this.autoDestroy = autoDestroy;
            // Attaches the destroy handler even when autoDestroy is false; whether it runs is
            // decided only in Dispose2.
            this.CloseHandle();
        }
        
        #region Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // Copied per call, so each attached handler destroys the handle that was current when
            // it was attached.
            var tempSelf = this.self;
            Disposing -= CloseHandle;
            Disposing += delegate {
                if ( IntPtr.Zero != tempSelf )
                {
                    LiveBroadcastComponent_Destruct(tempSelf);
                    // Zeroing the captured copy keeps this handler from destroying the same handle
                    // twice.
                    tempSelf = IntPtr.Zero;
                }
            };
        }
        
        #endregion
        #region Interface INativeReference
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
				return this.self;
			}
        }
        #endregion
        #region Events
        protected event Action Disposing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                this.disposingHandlers += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                this.disposingHandlers -= value;
            }
        }
        #endregion
        #region Interface IDisposable
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
			if (!this.disposed)
			{
				// The flag makes disposal run once; later calls return before reaching Dispose2.
				this.disposed = true;
				this.Dispose2(true);
				GC.SuppressFinalize(this);
			}
        }
        #endregion
        
        #region Methods
        /// <summary>
        /// Empty; calling Dispose through this class's own type does nothing, and only the
        /// IDisposable path reaches Dispose2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(Boolean disposing)
        {
			// Objects made by ConstructNative have autoDestroy false, so this branch is skipped
			// and their native side is not destroyed here.
			if ( this.autoDestroy && this.disposingHandlers != null )
			{
				this.disposingHandlers();
			}
        }
        
        #region Methods - protected
        /// <summary>
        /// Protected and virtual; nothing in this class calls it, so a subclass must call it to get
        /// a non-zero handle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative(Int32 instanceId)
        {
            var ret = LiveBroadcastComponent_Construct(instanceId);
            // Passing false keeps disposal from destroying the native object this call created.
            // InitSelf still attaches the handler, which stays unused.
            this.InitSelf(ret, false);
        }
        
        #endregion
        #region Methods - public static
        /// <summary>
        /// Static, so it can be called with no LiveBroadcastComponent instance in existence.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StartLiveBroadcast()
        {
            LiveBroadcastComponent_StartLiveBroadcast();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PauseLiveBroadcast()
        {
            LiveBroadcastComponent_PauseLiveBroadcast();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ResumeLiveBroadcast()
        {
            LiveBroadcastComponent_ResumeLiveBroadcast();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StopLiveBroadcast()
        {
            LiveBroadcastComponent_StopLiveBroadcast();
        }
        
        #endregion
        
        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LiveBroadcastComponent()
        {
        }
        #endregion
    }
}
