/*
 * Drives the native engine's main loop from managed code through P/Invoke. Start records the
 * caller's start callback, registers OnEnded through SetOnEnded and hands the arguments to
 * MainLoop_Start, returning its result. When the engine ends the loop it calls OnEnded, which
 * destroys the GameApplication. Loop, End and Stop forward to the native loop, while IsStarted and
 * Mode query its state, and static delegate fields keep each callback given to the engine
 * reachable.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    [TemplateDontOverride(true)]
    public class MainLoop : IDisposable, INativeReference
    {
        /// <summary>
        /// "__Internal" makes Mono look these functions up in the running executable rather than in
        /// a separate library, and Cdecl must match how the engine exports them.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void MainLoop_Destruct(IntPtr self);

        /// <summary>
        /// argv goes out as an array of narrow C strings and mode as its int value.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int MainLoop_Start(int argc, string[] argv, int mode, OnStartedFunction onStarted);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void MainLoop_SetOnEnded(OnEndedFunction onEnded);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void MainLoop_Loop();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void MainLoop_End();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void MainLoop_Stop();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern Orientation MainLoop_GetOrientation();

        /// <summary>
        /// U1 reads the result as a one-byte bool, as a C++ bool is; the default four-byte bool
        /// marshaling would read bytes that are not part of it.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MainLoop_IsStarted();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern ModeType MainLoop_GetMode();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr MainLoop_GetTalrolinRootPath();

        /// <summary>
        /// The parameter is also marshaled as one byte, to match the returns.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void MainLoop_SetIsEditor_private([MarshalAs(UnmanagedType.U1)] bool isEditor);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MainLoop_GetIsEditor_private();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MainLoop_IsSyslogOpened();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MainLoop_IsAutoMake();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MainLoop_DoesSyslogWriteToFile();

        /// <summary>
        /// Static so the start and end delegates stay referenced while the engine holds their
        /// function pointers; a later Start or SetOnEnded replaces them.
        /// </summary>
        static OnStartedFunction OnStartedDelegate;
        static OnEndedFunction OnEndedDelegate;
        [TemplateIgnore(true)]
        IntPtr self;

        Action disposingHandlers;
        bool autoDestroy;
        bool disposed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static MainLoop()
        {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        }

        /// <summary>
        /// Entry point the engine calls when the loop ends, registered by Start;
        /// MonoPInvokeCallback lets Mono's ahead-of-time compiler produce a native entry for it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoTouch.MonoPInvokeCallback(typeof(OnEndedFunction))]
        static void OnEnded()
        {
            #region ASPECTS_ONLY
            // The loop has ended: the application and its worlds go.
            GameApplication.Destroy();
            #endregion ASPECTS_ONLY
        }

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                #region ASPECTS_ONLY
                return default;
                #endregion ASPECTS_ONLY
            }
        }

        protected event Action Disposing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                #region ASPECTS_ONLY
                #endregion ASPECTS_ONLY
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                #region ASPECTS_ONLY
                #endregion ASPECTS_ONLY
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void CloseHandle()
        {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        }

        /// <summary>
        /// The start callback receives a string from the engine and returns an int to it; Start
        /// itself inspects neither.
        /// </summary>
        public delegate int OnStartedFunction(string argument);

        /// <summary>
        /// Starts the native engine in the mode with the program's arguments; the engine calls
        /// onStarted, whose result is returned (0 when the program started). The end of the loop
        /// destroys the application (OnEnded).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Start(string[] args, ModeType mode, OnStartedFunction onStarted)
        {
            // Stored first so that the delegate the engine receives is the one kept alive in the
            // static field.
            OnStartedDelegate = onStarted;
            // The end handler is in place before the loop starts, however early the loop then
            // ends.
            SetOnEnded(OnEnded);
            // The native result passes through unchanged. A null args throws
            // NullReferenceException at args.Length, after the two registrations above but before
            // the native start.
            return MainLoop_Start(args.Length, args, (int)mode, OnStartedDelegate);
        }

        /// <summary>
        /// True from Start until the loop is stopped (Stop, a signal, or the engine's own end).
        /// </summary>
        public static bool IsStarted
        {
            // Asked of the engine on each read; nothing is cached on the managed side.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return MainLoop_IsStarted(); }
        }

        public static ModeType Mode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return MainLoop_GetMode(); }
        }
        public delegate void OnEndedFunction();
        /// <summary>
        /// The values other than Undefined are distinct bits, so they combine into a mask: Portrait
        /// | LandscapeLeft is 1 + 8 = 9.
        /// </summary>
        public enum Orientation
        {
            Undefined = 0,
            Portrait = 1 << 0,
            PortraitReversed = 1 << 1,
            LandscapeRight = 1 << 2,
            LandscapeLeft = 1 << 3
        }

        /// <summary>
        /// The first three take the implicit values 0, 1 and 2, and NotStarted is set to -1; Start
        /// sends these numbers to the engine.
        /// </summary>
        public enum ModeType
        {
            NativeHostsDotNet,
            DotNetHostsNative,
            FormsHostsNative,
            NotStarted = -1
        }

        /// <summary>
        /// The defaults for assetDir and firstRecursion apply only when C# code invokes the
        /// delegate and omits them.
        /// </summary>
        public delegate void CopyDataInExternalDataFolderFunction(string dataDir, string assetDir = "", bool firstRecursion = true);

        static CopyDataInExternalDataFolderFunction CopyDataDelegate;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetOnEnded(OnEndedFunction onEnded)
        {
            #region ASPECTS_ONLY
            // Stored before the engine gets it, for the same reachability reason as in Start; a
            // later call replaces the stored delegate.
            OnEndedDelegate = onEnded;
            MainLoop_SetOnEnded(onEnded);
            #endregion ASPECTS_ONLY
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetIsEditor_private([MarshalAs(UnmanagedType.U1)] bool isEditor)
        {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        }

        private static bool IsEditor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                #region ASPECTS_ONLY
                #endregion ASPECTS_ONLY
                Editor.Mode = value;
            }
        }

        public static string Executable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                #region ASPECTS_ONLY
                return default;
                #endregion ASPECTS_ONLY
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Loop()
        {
            #region ASPECTS_ONLY
            // Loop, End and Stop each forward straight to the native call with no managed
            // bookkeeping, so any change in IsStarted or Mode comes from the engine.
            MainLoop_Loop();
            #endregion ASPECTS_ONLY
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void End()
        {
            #region ASPECTS_ONLY
            MainLoop_End();
            #endregion ASPECTS_ONLY
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Stop()
        {
            #region ASPECTS_ONLY
            MainLoop_Stop();
            #endregion ASPECTS_ONLY
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCopyDataDelegate(CopyDataInExternalDataFolderFunction func)
        {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        }

        public static bool IsStandalone
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                #region ASPECTS_ONLY
                return default;
                #endregion ASPECTS_ONLY
            }
        }
    }
}
