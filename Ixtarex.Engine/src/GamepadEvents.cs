/*
 * Reads gamepad buttons and sticks from native code, and ties a native handle's destruction to
 * disposal. The button and stick readers are static and need no instance: each stick property
 * hands its native reader to ReadStick, which lets native code fill a value on the stack. The
 * instance part keeps a handle that InitSelf stores and whose destroy handler it attaches to
 * Disposing. Disposing through IDisposable runs Dispose2, which calls those handlers only when
 * autoDestroy is true. The class never calls InitSelf itself, so a plain new instance holds a zero
 * handle and its disposal destroys nothing.
 */
namespace Ixtarex.Engine
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Ixtarex.Templates;
    
    public unsafe class GamepadEvents : IDisposable, INativeReference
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
        [DllImport("__Internal", EntryPoint="GamepadEvents_Destruct", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void GamepadEvents_Destruct(IntPtr self);
        
        [DllImport("__Internal", EntryPoint="GamepadEvents_GamepadIsButtonDown", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern Boolean GamepadEvents_GamepadIsButtonDown(Int32 button);
        
        [DllImport("__Internal", EntryPoint="GamepadEvents_GetLeftStickValues", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void GamepadEvents_GetLeftStickValues(IntPtr ret);
        
        [DllImport("__Internal", EntryPoint="GamepadEvents_GetRightStickValues", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void GamepadEvents_GetRightStickValues(IntPtr ret);
        #endregion

        /// <summary>
        /// Whether a raw button of the gamepad is down.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean IsButtonDown(Int32 button)
        {
            return GamepadEvents_GamepadIsButtonDown(button);
        }

        public static Vector2 LeftStickValues
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ReadStick(GamepadEvents_GetLeftStickValues); }
        }

        public static Vector2 RightStickValues
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ReadStick(GamepadEvents_GetRightStickValues); }
        }

        /// <summary>
        /// The stick's values, as native code writes them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Vector2 ReadStick(Action<IntPtr> read)
        {
            // Taking its address counts as definite assignment in C#, so the native reader is the
            // only code that sets its fields.
            Vector2 value;
            // The pointer addresses a stack local and is valid only while this call runs, so
            // native code must not keep it.
            read((IntPtr)(&value));
            return value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, Boolean autoDestroy = true)
        {
            // Must be stored before CloseHandle runs, since CloseHandle copies this field into the
            // handler it attaches.
            this.self = _self;
            this.autoDestroy = autoDestroy;
            // The handler is attached whatever autoDestroy is; with autoDestroy false it stays
            // attached, but Dispose2 never calls it.
            CloseHandle();
        }
        
        #region Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // Each call keeps its own copy. For example, InitSelf(h1) followed by InitSelf(h2)
            // leaves two handlers, one destroying h1 and one destroying h2.
            var tempSelf = this.self;
            // Removes only a handler equal to this method; the anonymous handlers added by earlier
            // calls stay attached.
            Disposing -= CloseHandle;
            Disposing += delegate {
                if ( IntPtr.Zero != tempSelf )
                {
                    GamepadEvents_Destruct(tempSelf);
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
				this.disposed = true;
				this.Dispose2(true);
				GC.SuppressFinalize(this);
			}
        }
        #endregion
        
        #region Methods
        /// <summary>
        /// Empty, so calling Dispose on a GamepadEvents reference does nothing; the handle is
        /// destroyed only through IDisposable, which a using statement calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(Boolean disposing)
        {
			// With autoDestroy false, an attached handler is skipped; the null check covers an
			// object that never had a handler attached.
			if ( this.autoDestroy && this.disposingHandlers != null )
			{
				this.disposingHandlers();
			}
        }
        
        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GamepadEvents()
        {
        }
        #endregion
    }
}
