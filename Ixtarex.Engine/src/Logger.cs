namespace Ixtarex.Engine
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Ixtarex.Templates;
    
    /// <summary>
    /// Logging is wired through the static SetLogFunction. An instance owns no native object unless
    /// a subclass calls InitSelf.
    /// </summary>
    public unsafe class Logger : IDisposable, INativeReference
    {
        /// <summary>
        /// Native code calls this with a level, a category and the message text.
        /// </summary>
        public delegate void LogFunction(LogLevel logLevel, String category, String log);
        
        #region Enumerations
        /// <summary>
        /// Members cross the boundary as their int values, so renumbering one changes which native
        /// level it stands for. Severity falls as the number rises, from Fatal at 0 to Debug at 4.
        /// </summary>
        public enum LogLevel : int
        {
            Fatal = 0,
            Error = 1,
            Warning = 2,
            Info = 3,
            Debug = 4
        }
        #endregion
        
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
        [DllImport("__Internal", EntryPoint="Logger_Destruct", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Logger_Destruct(IntPtr self);
        
        [DllImport("__Internal", EntryPoint="Logger_SetLogFunction", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Logger_SetLogFunction(LogFunction logFunction);
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, Boolean autoDestroy = true)
        {
            this.self = _self;
            this.autoDestroy = autoDestroy;
            this.CloseHandle();
        }
        
        #region Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // Taking a copy ties the handler to the current pointer, and zeroing the copy after
            // destruct makes a second run a no-op.
            var tempSelf = this.self;
            Disposing -= CloseHandle;
            Disposing += delegate {
                if ( IntPtr.Zero != tempSelf )
                {
                    Logger_Destruct(tempSelf);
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
				// Set before Dispose2 so repeated or re-entrant disposal skips the handlers.
				this.disposed = true;
				this.Dispose2(true);
				GC.SuppressFinalize(this);
			}
        }
        #endregion
        
        #region Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(Boolean disposing)
        {
			// Runs the handlers only when InitSelf stored autoDestroy true and at least one is
			// attached.
			if ( this.autoDestroy && this.disposingHandlers != null )
			{
				this.disposingHandlers();
			}
        }
        
        #region Methods - public static
        /// <summary>
        /// The engine holds only a function pointer built from the delegate, valid while the
        /// delegate is reachable. The caller must keep a reference for as long as logs may arrive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetLogFunction(LogFunction logFunction)
        {
            Logger_SetLogFunction(logFunction);
        }
        
        /// <summary>
        /// Stops on a false test, as Log.Assert does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Assert(bool test)
        {
            Ixtarex.Log.Assert(test);
        }
        
        /// <summary>
        /// Logs the message as an error when the test is false, and answers the test, so the
        /// caller can skip what needs it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Verify(bool test, string message)
        {
            if (!test)
                Ixtarex.Log.Error(message);
            return test;
        }
        
        /// <summary>
        /// Logs the message at the info level under that category, as Log.Info does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogInfo(string category, string message)
        {
            Ixtarex.Log.Info(message, category);
        }
        
        /// <summary>
        /// Logs the message at the info level, as Log.Info does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogInfo(string message)
        {
            Ixtarex.Log.Info(message);
        }
        
        /// <summary>
        /// Logs the message as a warning, as Log.Warning does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogWarning(string message)
        {
            Ixtarex.Log.Warning(message);
        }
        
        /// <summary>
        /// Logs "function args" at the info level under the class's name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogFormatMsg(string className, string function, string args)
        {
            Ixtarex.Log.Info(function + " " + args, className);
        }
        
        /// <summary>
        /// Logs the formatted message at the debug level, as Log.Debug does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void printdbg(string format, params object[] args)
        {
            Ixtarex.Log.Debug(string.Format(format, args));
        }
        
        #endregion
        
        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Logger()
        {
        }
        #endregion
        
        /// <summary>
        /// Logs the message as an error under that channel, as Log.Error does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogErrorChannel(string channel, string message)
        {
            Ixtarex.Log.Error(message, channel);
        }
        
        /// <summary>
        /// The category an instance made by Get logs under.
        /// </summary>
        private string category;
        
        /// <summary>
        /// A logger that logs under that category.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Logger Get(string category)
        {
            return new Logger { category = category };
        }
        
        /// <summary>
        /// Logs the message at the info level under the logger's category, as LogInfo does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Log(string message)
        {
            LogInfo(category, message);
        }
    }
}
