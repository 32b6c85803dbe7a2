/*
 * Wraps a native watchdog with two timers, ids 1 and 2, each created with a 660-second timeout.
 * The static constructor registers a managed callback with native code and creates both timers
 * before the first access to any static member. Start and Stop switch the native watchdog and
 * track a Started flag. Code keeps a timer from expiring by sending its id through KeepAlive. When
 * native code reports a timeout, WatchdogTimedOut forwards the id to subscribers of the
 * OnWatchdogTimedOut event.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using MonoTouch;

namespace Ixtarex.Engine
{
    public class Watchdog
    {
        #region Constants

        /// <summary>
        /// 60 * 11 is 660 seconds, eleven minutes; both timers get the same default.
        /// </summary>
        private const int DefaultNetworkTimerSeconds = 60 * 11;
        private const int DefaultGameLoopTimerSeconds = 60 * 11;

        #endregion

        #region Fields

        /// <summary>
        /// Holds the delegate handed to native code. The static field keeps it reachable for the
        /// life of the program, since the function pointer native code holds does not stop garbage
        /// collection.
        /// </summary>
        private static OnWatchdogTimedOutFunction WatchdogTimedOutDelegate;
        private static List<WatchdogTimer> timers;

        #endregion

        #region External DLL methods

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Watchdog_CreateTimer_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Watchdog_CreateTimer_private(int id, int timeoutSeconds);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Watchdog_Start_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Watchdog_Start_private();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Watchdog_Stop_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Watchdog_Stop_private();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Watchdog_KeepAlive_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Watchdog_KeepAlive_private(int id);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Watchdog_SetWatchdogTimedOutCallback_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Watchdog_SetWatchdogTimedOutCallback_private(OnWatchdogTimedOutFunction callback);

        /// <summary>
        /// Thin protected wrappers let subclasses reach the native calls while the extern
        /// declarations stay private.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void CreateTimer_private(int id, int timeoutSeconds)
        {
            Watchdog_CreateTimer_private(id, timeoutSeconds);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void Start_private()
        {
            Watchdog_Start_private();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void Stop_private()
        {
            Watchdog_Stop_private();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void KeepAlive_private(int id)
        {
            Watchdog_KeepAlive_private(id);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetWatchdogTimedOutCallback_private(OnWatchdogTimedOutFunction callback)
        {
            Watchdog_SetWatchdogTimedOutCallback_private(callback);
        }

        #endregion

        #region Delegate functions

        /// <summary>
        /// MonoPInvokeCallback marks this static method as callable from native code, which
        /// ahead-of-time compiled Mono builds need in order to generate the reverse-call stub. It
        /// turns a native timer id into a managed event raise and does nothing when no handler is
        /// subscribed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoPInvokeCallback(typeof(OnWatchdogTimedOutFunction))]
        private static void WatchdogTimedOut(int id)
        {
            // Call watchdog timed out delegate
            if (OnWatchdogTimedOut != null)
                OnWatchdogTimedOut(id);
        }

        #endregion

        #region Events

        /// <summary>
        /// Typed with a separate delegate from the native callback, taking the same int id, so
        /// managed subscribers never cross the native boundary themselves.
        /// </summary>
        public static event OnWatchdogTimedOutDelegate OnWatchdogTimedOut;

        #endregion

        #region Variables/Properties

        public static bool Started { get; private set; }

        public static WatchdogTimer NetworkTimer { get; private set; }
        public static WatchdogTimer GameLoopTimer { get; private set; }

        #endregion

        #region Static constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Watchdog()
        {
            // Registration comes first so that a timeout from either timer already has a callback
            // to reach. Each timer is then created natively under its managed id with the default
            // timeout: NetworkTimer holds id 1 and GameLoopTimer holds id 2.
            WatchdogTimedOutDelegate = new OnWatchdogTimedOutFunction(WatchdogTimedOut);
            SetWatchdogTimedOutCallback_private(WatchdogTimedOutDelegate);
            NetworkTimer = new WatchdogTimer(1);
            CreateTimer_private(NetworkTimer.Id, DefaultNetworkTimerSeconds);
            GameLoopTimer = new WatchdogTimer(2);
            CreateTimer_private(GameLoopTimer.Id, DefaultGameLoopTimerSeconds);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Started is set once the native start returns. That call reports no result, so the flag
        /// reflects calls made through Start and Stop rather than a confirmed native state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Start()
        {
            // Try to start watchdog
            Start_private();

            // Check if is started
            Started = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Stop()
        {
            // Stop watchdog
            Stop_private();
            Started = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void KeepAlive(WatchdogTimer timer)
        {
            // A default-constructed WatchdogTimer sends id 0, which the static constructor never
            // creates natively.
            KeepAlive_private(timer.Id);
        }

        #endregion

        #region Watchdog timer

        /// <summary>
        /// A value type holding only the timer id, so copies are interchangeable and any copy's
        /// KeepAlive reaches the same native timer.
        /// </summary>
        public struct WatchdogTimer
        {
            private int id;
            public int Id
            {
                get
                {
                    return id;
                }
                private set
                {
                    id = value;
                }
            }
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            public WatchdogTimer(int id)
            {
                this.id = id;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void KeepAlive()
            {
                // A nested type may call the outer class's protected static members, so this is
                // the same native keep-alive as Watchdog.KeepAlive(this).
                KeepAlive_private(Id);
            }
        }

        #endregion

        #region Delegates

        public delegate void OnWatchdogTimedOutFunction(int id);
        /// <summary>
        /// Same signature as OnWatchdogTimedOutFunction; this type is used for the public event,
        /// the other for the native callback.
        /// </summary>
        public delegate void OnWatchdogTimedOutDelegate(int id);

        #endregion
    }
}
