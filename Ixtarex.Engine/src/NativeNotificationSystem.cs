/*
 * Wraps a native notification service, reached through P/Invoke into the app's own binary
 * ("__Internal"), as a managed singleton. It schedules and cancels local notifications, handles
 * the badge number, pause state and remote-notification registration, and reports device tokens,
 * incoming notifications and dismissed alerts as .NET events. Instance binds one object to the
 * native instance pointer, and almost every other member passes that stored handle as the first
 * argument of a native call. Native code calls back into static MonoPInvokeCallback methods, which
 * forward to static delegate fields that the event add accessors fill with lambdas raising this
 * object's events. Some native calls are routed through InvokeOnMainThread, while others run on
 * whatever thread calls them.
 */
#undef DEBUG_ENABLED
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Threading;

using MonoTouch;
using Ixtarex.Engine.Notifications;
using Ixtarex.Engine.PInvokeUtil;
using Ixtarex.Util;
using Ixtarex.Templates;
using Ixtarex.Util.ObjectPool;
using Console = Ixtarex.Util.Platform;

namespace Ixtarex.Engine
{
    public partial class NativeNotificationSystem : INotificationSystem, IDisposable, INativeReference
    {
        /// <summary>
        /// Native code is given the static OnDeviceTokenReceivedCallback, not this field; the
        /// callback forwards to whatever lambda is stored here. Because the field is static, there
        /// is one slot shared by every instance, and each add of DeviceTokenReceived overwrites it
        /// with a lambda that captures the adding instance.
        /// </summary>
        private static DeviceTokenReceivedFunc DeviceTokenReceivedDelegate;
        /// <summary>
        /// Forwarding slot for OnNotificationReceivedCallback. It is set by the
        /// NotificationReceived add accessor and cleared when the last handler is removed. While it
        /// is null, native notifications that reach the static callback are dropped.
        /// </summary>
        private static NotificationReceivedFunc NotificationReceivedDelegate;
        /// <summary>
        /// Forwarding slot for AlertWasDismissedCallback, managed by the AlertWasDismissed
        /// accessors in the same way as the other two slots.
        /// </summary>
        private static AlertWasDismissedFunc AlertWasDismissedDelegate;
        /// <summary>
        /// Written only by the SoundName setter. The NotificationArgs scheduling path reads its
        /// sound from the arguments instead of this field.
        /// </summary>
        private string _SoundName;
        private INotificationSystemContext _context;
        /// <summary>
        /// These backing delegates hold the managed subscribers. The lambdas in the static slots
        /// invoke them with this object as the sender.
        /// </summary>
        private EventHandler<string> _deviceTokenRevoked;
        private EventHandler<string> _deviceTokenReceived;
        private EventHandler<Notification> _notificationReceived;
        private EventHandler<int> _alertWasDismissed;
        /// <summary>
        /// Each DeviceTokenReceived add enqueues its setup work on this gate, and that work ends by
        /// calling Unlock on the gate once the native callback is registered and the current token
        /// is read.
        /// </summary>
        protected ExecutionGate DeviceTokenGate = new ExecutionGate();
        /// <summary>
        /// Opaque pointer to the native object, passed to every instance P/Invoke. It is 0 until
        /// InitSelf runs and is reset to 0 by CloseHandle.
        /// </summary>
        [TemplateIgnore(true)]
        private nint self;
        /// <summary>
        /// When false, disposing never calls the native destructor. The singleton is created this
        /// way, so disposing Instance only marks it disposed and leaves the native object alive.
        /// </summary>
        private bool autoDestroy;
        /// <summary>
        /// Set on the first Dispose2 call, under the pool lock, so later calls return at once.
        /// </summary>
        private bool disposed;

        #region INativeReference implementation
        /// <summary>
        /// Exposes the raw handle to code that works through the interface. It reads 0 after
        /// CloseHandle has run.
        /// </summary>
        [TemplateIgnore(true)]
        nint INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return self;
            }
        }
        /// <summary>
        /// Raised from CloseHandle just before the native destructor runs, while the handle is
        /// still valid.
        /// </summary>
        protected event Action Disposing;
        /// <summary>
        /// Binds this wrapper to an existing native object. Instance calls it with autoDestroy
        /// false, because the pointer comes from the native singleton rather than from an
        /// allocation this object owns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf( nint _self, bool autoDestroy = true )
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }

        /// <summary>
        /// The order matters here: subscribers to Disposing run first, then the native object is
        /// destroyed, and then the handle is zeroed so INativeReference.Self no longer reports a
        /// dangling pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            Disposing?.Invoke();
            NativeNotificationSystem_Destruct(self);
            self = 0;
        }
        #endregion

        #region IDisposable implementation
        /// <summary>
        /// Both Dispose entry points end here. GC.SuppressFinalize is called after the shared
        /// disposal path runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            Dispose2(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The public method forwards to the explicit interface implementation, so callers with
        /// either static type get the same behaviour.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            (this as IDisposable).Dispose();
        }
        /// <summary>
        /// Serialises disposal on the object-pool manager's lock, shared with any other code that
        /// takes that lock. The disposing flag is not consulted: the disposed flag alone makes a
        /// second call a no-op. The handle is closed only when it is non-zero and autoDestroy is
        /// true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            lock (ObjectPoolManager.poolLock)
            {
                if (disposed) { return; } disposed = true;
                if (self != 0)
                {
                    if (autoDestroy)
                    {
                        CloseHandle();
                    }
                }
            }
        }
        #endregion

        #region PInvoke declarations
        /// <summary>
        /// The native calls below all take the handle first, and strings are marshalled with the
        /// default settings. Bool results and arguments are marshalled as a single byte (U1) to
        /// match a one-byte native bool.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_GetTimeout")]
        private static extern long NativeNotificationSystem_GetTimeout(nint self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_Destruct")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void NativeNotificationSystem_Destruct(nint self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_SetDeviceTokenReceivedCallback")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void NativeNotificationSystem_SetDeviceTokenReceivedCallback(nint self, DeviceTokenReceivedFunc callback);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_SetNotificationReceivedCallback")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void NativeNotificationSystem_SetNotificationReceivedCallback(nint self, NotificationReceivedFunc callback);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_SetAlertWasDismissedCallback")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void NativeNotificationSystem_SetAlertWasDismissedCallback(nint self, AlertWasDismissedFunc callback);
        /// <summary>
        /// Returns the pointer that Instance stores as its handle; it is the only native call here
        /// that takes no handle.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_GetInstancePtr")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern nint NativeNotificationSystem_GetInstancePtr();
        /// <summary>
        /// The launch-notification accessors take a 0-based index up to this count.
        /// LaunchNotifications walks them in order.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_GetLaunchNotificationCount")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern long NativeNotificationSystem_GetLaunchNotificationCount(nint self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_GetLaunchNotification")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern nint NativeNotificationSystem_GetLaunchNotification(nint self, long index);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_GetLaunchNotificationType")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern NotificationType NativeNotificationSystem_GetLaunchNotificationType(nint self, long index);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_GetLaunchNotificationMessage")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern nint NativeNotificationSystem_GetLaunchNotificationMessage(nint self, long index);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_GetLaunchNotificationWasAppLaunchedFromNotification")]
        [MethodImpl(MethodImplOptions.NoInlining)][return: MarshalAs(UnmanagedType.U1)]
        private static extern bool NativeNotificationSystem_GetLaunchNotificationWasAppLaunchedFromNotification(nint self, long index);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_GetLaunchNotificationWasInBackground")]
        [MethodImpl(MethodImplOptions.NoInlining)][return: MarshalAs(UnmanagedType.U1)]
        private static extern bool NativeNotificationSystem_GetLaunchNotificationWasInBackground(nint self, long index);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_GetLaunchNotificationUserData")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern nint NativeNotificationSystem_GetLaunchNotificationUserData(nint self, long index);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_ClearLaunchNotifications")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void NativeNotificationSystem_ClearLaunchNotifications(nint self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_BroadcastNotification")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void NativeNotificationSystem_BroadcastNotification(nint self, nint notification);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_SetNotificationIconBadgeNumber")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void NativeNotificationSystem_SetNotificationIconBadgeNumber(nint self, int iconBadgeNumber);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_GetNotificationIconBadgeNumber")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int NativeNotificationSystem_GetNotificationIconBadgeNumber(nint self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_IsNotificationIconBadgeAvailable")]
        [MethodImpl(MethodImplOptions.NoInlining)][return: MarshalAs(UnmanagedType.U1)]
        private static extern bool NativeNotificationSystem_IsNotificationIconBadgeAvailable(nint self);
        /// <summary>
        /// Null string arguments follow the standard P/Invoke string marshalling. The
        /// NotificationArgs overload always supplies a JSON-looking "{}" as userData.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_ScheduleLocalNotification")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void NativeNotificationSystem_ScheduleLocalNotification(nint self, int delaySeconds, string type, string message, string action, int iconBadgeNumber, string soundFileName, string userData);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_CancelAllLocalNotifications")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void NativeNotificationSystem_CancelAllLocalNotifications(nint self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_CancelLocalNotification")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void NativeNotificationSystem_CancelLocalNotification(nint self, string type);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_RegisterForRemoteNotifications")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void NativeNotificationSystem_RegisterForRemoteNotifications(nint self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_UnregisterForRemoteNotifications")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void NativeNotificationSystem_UnregisterForRemoteNotifications(nint self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_Start")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void NativeNotificationSystem_Start(nint self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_Pause")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void NativeNotificationSystem_Pause(nint self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_GetHasNotificationsPending")]
        [MethodImpl(MethodImplOptions.NoInlining)][return: MarshalAs(UnmanagedType.U1)]
        private static extern bool NativeNotificationSystem_GetHasNotificationsPending(nint self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_SetDeviceToken")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void NativeNotificationSystem_SetDeviceToken(nint self, string str);
        /// <summary>
        /// Returns a pointer to a UTF-8 string that is read with PtrToStringUTF8. The
        /// DeviceTokenReceived setup reads it once, right after registering the callback.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_GetDeviceToken")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern nint NativeNotificationSystem_GetDeviceToken(nint self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_GetPaused")]
        [MethodImpl(MethodImplOptions.NoInlining)][return: MarshalAs(UnmanagedType.U1)]
        private static extern bool NativeNotificationSystem_GetPaused(nint self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_SetPaused")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void NativeNotificationSystem_SetPaused(nint self, [MarshalAs(UnmanagedType.U1)] bool value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_SimulateReceiveNotification")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void NativeNotificationSystem_SimulateReceiveNotification(nint self, nint notification);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_ReceiveNotification")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void NativeNotificationSystem_ReceiveNotification(nint self, nint notification);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_GetKeyFormat")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int NativeNotificationSystem_GetKeyFormat(nint self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeNotificationSystem_GetEndpointFormat")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int NativeNotificationSystem_GetEndpointFormat(nint self);
        #endregion

        /// <summary>
        /// Lazily created by the Instance getter, which takes no lock, so only the first access on
        /// one thread is guaranteed to see a single creation.
        /// </summary>
        private static NativeNotificationSystem _Instance;
        /// <summary>
        /// The getter never returns null: on first access it builds the object, binds it to the
        /// native instance pointer with autoDestroy false, and only then assigns a Context that
        /// receives the already-bound instance.
        /// </summary>
        public static NativeNotificationSystem Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_Instance == null)
                {
                    _Instance = new NativeNotificationSystem();
                    _Instance.InitSelf(InstancePtr, false);
                    _Instance.Context = new NativeNotificationSystemContext(_Instance);
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Private, so the Instance getter is the only way to obtain an object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private NativeNotificationSystem() {}

        /// <summary>
        /// Takes an object argument so it fits a state-carrying callback. It proceeds only when x
        /// is a boxed true, so null, false or any non-bool value returns at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDiscoveredLaunchNotifications(object x)
        {
            if ((x as bool? ?? false) == false) { return; }
            // The token source cancels after 500 ms, which bounds how long OnLaunchedTask may run.
            // The returned task is discarded, so its outcome is not observed here.
            _ = Context.OnLaunchedTask(new System.Threading.CancellationTokenSource(TimeSpan.FromMilliseconds(500)).Token);
        }

        #region Delegates

        /// <summary>
        /// These signatures are what native code sees for the three callbacks: a device token
        /// string, a pointer to a marshalled notification string, and an integer alert tag.
        /// </summary>
        public delegate void DeviceTokenReceivedFunc(string deviceToken);
        public delegate void NotificationReceivedFunc(nint notification);
        public delegate void AlertWasDismissedFunc(int tag);

        /// <summary>
        /// Static methods marked MonoPInvokeCallback can be handed to native code and called back
        /// from it. Each one does nothing when its forwarding slot is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoPInvokeCallback(typeof(DeviceTokenReceivedFunc))]
        private static void OnDeviceTokenReceivedCallback(string deviceToken)
        {
            if (DeviceTokenReceivedDelegate != null)
            {
                DeviceTokenReceivedDelegate(deviceToken);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoPInvokeCallback(typeof(NotificationReceivedFunc))]
        private static void OnNotificationReceivedCallback(nint marshalledNotification)
        {
            if (NotificationReceivedDelegate != null)
            {
                NotificationReceivedDelegate(marshalledNotification);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoPInvokeCallback(typeof(AlertWasDismissedFunc))]
        private static void AlertWasDismissedCallback(int tag)
        {
            if (AlertWasDismissedDelegate != null)
            {
                AlertWasDismissedDelegate(tag);
            }
        }
        #endregion

        /// <summary>
        /// Simulates that a notification was received. Used for unit testing
        /// </summary>
        /// <param name="notif">Notification.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SimulateNotificationReceived(Notification notif)
        {
            // Bypasses native code and parsing entirely: handlers receive the given Notification
            // with a null sender, unlike the native path, which passes this object. Calling it
            // creates the singleton if none exists yet.
            Instance?._notificationReceived?.Invoke(null, notif);
        }
        
        /// <summary>
        /// Check if notification source is amp.push. If it is not, just redirect to native provider
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ScheduleLocalNotification(NotificationArgs ns, bool cancelPrevious = true)
        {
            Console.Log("NativeNotificationSystem.ScheduleLocalNotification");
            // With null arguments the method only logs and returns, so nothing is cancelled even
            // when cancelPrevious is true.
            if (ns == null)
            {
                Console.Log("(this.options == null)");
                return;
            }

            //we first cancel all the notifications as standard behavior
            if (cancelPrevious)
            {
                CancelAllLocalNotifications ();
            }

            // The log line shows the delay, badge number, message, action and tag in the order
            // they are passed to native code.
            Console.Log ("NativeNotificationSystem.ScheduleLocalNotification: s:" + ns.delaySeconds + " n:" + ns.numberIconBadge + " [" + ns.message + "+" + ns.action + "] tag:" + ns.messageTag + "");
            // This path always sends "{}" as user data and ns.messageSoundName as the sound; the
            // SoundName property is not passed on.
            NativeNotificationSystem_ScheduleLocalNotification
            (
                self: self, 
                delaySeconds: ns.delaySeconds, 
                type: ns.messageTag, 
                message: ns.message, 
                action: ns.action, 
                iconBadgeNumber: ns.numberIconBadge, 
                soundFileName: ns.messageSoundName, 
                userData: "{}" 
            );
            Console.Log ("NativeNotificationSystem.ScheduleLocalNotification...succeeded");
        }

        /// <summary>
        /// The device framework's properties: its timeout comes from the device.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FrameworkProps GetFrameworkProps()
        {
            // Only timeout is filled in; it is the native value, passed through unchanged.
            return new FrameworkProps { timeout = NativeNotificationSystem_GetTimeout(self) };
        }

        /// <summary>
        /// The present, as the device's framework counts it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetSnapshotTime()
        {
            // The result is the millisecond total of the span ToUTCTimeSpan gives for the current
            // UTC time, truncated toward zero by the cast, so 1234.9 ms becomes 1234.
            return (long)DateTime.UtcNow.ToUTCTimeSpan().TotalMilliseconds;
        }

        /// <summary>
        /// The device counts time as the game does: a delay is scheduled as it is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long ToRelativeTimespan(long delay)
        {
            // Identity mapping: a delay of 30 comes back as 30, with no offset from the snapshot
            // time.
            return delay;
        }

        /// <summary>
        /// The system is the source of its scheduler's world.
        /// </summary>
        public INotificationSystem ProcessSource
        {
            get { return this; }
        }

        public IEnumerable<Notification> LaunchNotifications
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This body is an iterator, so nothing runs until the sequence is enumerated, and
                // each enumeration queries the count and the entries again. If the native list
                // changes between enumerations, the results differ.
                var num = NativeNotificationSystem_GetLaunchNotificationCount(self);
                for (int i = 0; i < num; i++) {
                    // A null string pointer for an index inside the count is treated as an error
                    // and stops the enumeration with a plain Exception.
                    var str = _PInvokeHelpers.PtrToStringUTF8(NativeNotificationSystem_GetLaunchNotification(self, i))
                        ?? throw new Exception();
                    // The string is re-encoded as UTF-8 bytes because ParseLaunchNotification
                    // takes a buffer. The incoming-notification handler builds its input the same
                    // way.
                    var buffer = _PInvokeHelpers.StringToUTF8(str);
                    var n = NotificationSystem.ParseLaunchNotification(buffer );
                    // Entries that fail to parse are skipped, so fewer items can come out than
                    // LaunchNotificationCount reports. For example, with a count of 3 and index 1
                    // unparseable, only items 0 and 2 are yielded.
                    if ( n != null ) {
                        // The two flags come from separate native calls with the same index, and
                        // they overwrite whatever the parser set on the notification.
                        n.wasInBackground = NativeNotificationSystem_GetLaunchNotificationWasInBackground(self, i);
                        n.wasAppLaunchedFromNotification = NativeNotificationSystem_GetLaunchNotificationWasAppLaunchedFromNotification(self, i);
                        yield return n;
                    }
                }
            }
        }

        #region Interface
        #region Public Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Register()
        {
            Console.Log("NativeNotificationSystem.Register");
            // Unlike RegisterForRemoteNotifications, this calls native code on the current thread
            // rather than the main thread.
            NativeNotificationSystem_RegisterForRemoteNotifications(self);
        }

        /// <summary>
        /// Runs on the calling thread, as UnregisterForRemoteNotifications does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Unregister()
        {
            NativeNotificationSystem_UnregisterForRemoteNotifications(self);
        }
        #endregion

        #region Properties
        /// <summary>
        /// A get-only auto-property: no code in this class assigns it.
        /// </summary>
        public bool IsRegistered
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Set-only. The value is captured by the lambda and written on the main thread, so a read
        /// right after setting it through GetNotificationIconBadgeNumber may not yet see it.
        /// </summary>
        public int BadgeNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Console.Log("NativeNotificationSystem.SetBadgeNumber, value is " + value);
                _PInvokeHelpers.InvokeOnMainThread(this, () => {
                    NativeNotificationSystem_SetNotificationIconBadgeNumber(self, value);
                });
            }
        }

        /// <summary>
        /// Set-only. It stores the name locally and makes no native call.
        /// </summary>
        public string SoundName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Console.Log("NativeNotificationSystem.SetSoundName");
                this._SoundName = value;
            }
        }

        /// <summary>
        /// The setter is private: Instance assigns the context once, right after binding the
        /// handle.
        /// </summary>
        public INotificationSystemContext Context
        {
            get
            {
                return _context;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _context = value;
            }
        }

        /// <summary>
        /// Reads the native paused state on the calling thread each time it is accessed; nothing is
        /// cached.
        /// </summary>
        public bool IsPaused
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return NativeNotificationSystem_GetPaused(self);
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Only stores and removes subscribers; no code in this class raises this event.
        /// </summary>
        public event EventHandler<string> DeviceTokenRevoked
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                _deviceTokenRevoked += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                _deviceTokenRevoked -= value;
            }
        }
        /// <summary>
        /// Each add appends the handler at once, but the native wiring is deferred to the gate and
        /// then to the main thread. It replaces the static slot with a lambda bound to this object,
        /// registers the static callback, and reads the current native token.
        /// </summary>
        public event EventHandler<string> DeviceTokenReceived
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                Console.Log("NativeNotificationSystem.add_DeviceTokenReceived");
                _deviceTokenReceived += value;
                this.DeviceTokenGate.Enqueue(() => {
                    Console.Log("NativeNotificationSystem.add_DeviceTokenReceived.cb here");
                _PInvokeHelpers.InvokeOnMainThread(this, () => {
                    Console.Log("NativeNotificationSystem.SetDeviceTokenReceivedCallback");
                    DeviceTokenReceivedDelegate = (deviceToken) => _deviceTokenReceived?.Invoke(this, deviceToken);
                    NativeNotificationSystem_SetDeviceTokenReceivedCallback(self, OnDeviceTokenReceivedCallback);
                    string tok = _PInvokeHelpers.PtrToStringUTF8(NativeNotificationSystem_GetDeviceToken(self));
                    // The token just read is written back through the DeviceToken setter, which
                    // calls NativeNotificationSystem_SetDeviceToken. The gate is unlocked only
                    // after this step.
                    DeviceToken = tok;
                    DeviceTokenGate.Unlock ();
                });
                });
            }
            // The handler is removed at once. The native callback and the static slot are cleared
            // on the main thread, and only if no handlers remain when that action runs, so
            // removing one of several subscribers leaves the native wiring in place.
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                _deviceTokenReceived -= value;
                _PInvokeHelpers.InvokeOnMainThread(this, () => {
                    if (_deviceTokenReceived != null) { return; }
                    Console.Log("NativeNotificationSystem.SetDeviceTokenReceivedCallback");
                    NativeNotificationSystem_SetDeviceTokenReceivedCallback(self, null);
                    DeviceTokenReceivedDelegate = null;
                });
            }
        }
        /// <summary>
        /// Every add re-installs the same kind of lambda and re-registers the static callback on
        /// the main thread. Handlers added before that action runs still receive only the
        /// notifications that arrive after it.
        /// </summary>
        public event EventHandler<Notification> NotificationReceived 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                Console.Log("NativeNotificationSystem.add_NotificationReceived");
                _notificationReceived += value;
                _PInvokeHelpers.InvokeOnMainThread(this, () => {
                    Console.Log("NativeNotificationSystem.SetNotificationReceivedCallback");
                NotificationReceivedDelegate = (notification) => {
                    // The native pointer is read as a UTF-8 string and then turned back into bytes
                    // for the parser, the same conversion LaunchNotifications uses.
                    var n = NotificationSystem.ParseLaunchNotification(_PInvokeHelpers.StringToUTF8(_PInvokeHelpers.PtrToStringUTF8(notification)));
                    // A notification that fails to parse raises no event, so subscribers never
                    // receive null.
                    if (n != null)
                    {
                        _notificationReceived?.Invoke(this, n);
                    }
                };
                NativeNotificationSystem_SetNotificationReceivedCallback(self, OnNotificationReceivedCallback);
                });
            }
            // As with the other events, the native callback is cleared only once the last handler
            // is gone, and that check runs inside the main-thread action.
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                _notificationReceived -= value;
                _PInvokeHelpers.InvokeOnMainThread(this, () => {
                    if (_notificationReceived != null) { return; }
                    Console.Log("NativeNotificationSystem.SetNotificationReceivedCallback");
                    NativeNotificationSystem_SetNotificationReceivedCallback(self, null);
                    NotificationReceivedDelegate = null;
                });
            }
        }
        /// <summary>
        /// Follows the same pattern as NotificationReceived, but the integer tag from native code
        /// is passed straight to the handlers without parsing.
        /// </summary>
        public event EventHandler<int> AlertWasDismissed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                Console.Log("NativeNotificationSystem.add_AlertWasDismissed");
                _alertWasDismissed += value;
                _PInvokeHelpers.InvokeOnMainThread(this, () => {
                    Console.Log("NativeNotificationSystem.SetAlertWasDismissedCallback");
                    AlertWasDismissedDelegate = (tag) => _alertWasDismissed?.Invoke(this, tag);
                    NativeNotificationSystem_SetAlertWasDismissedCallback(self, AlertWasDismissedCallback);
                });
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                _alertWasDismissed -= value;
                _PInvokeHelpers.InvokeOnMainThread(this, () => {
                    if (_alertWasDismissed != null) { return; }
                    Console.Log("NativeNotificationSystem.SetAlertWasDismissedCallback");
                    NativeNotificationSystem_SetAlertWasDismissedCallback(self, null);
                    AlertWasDismissedDelegate = null;
                });
            }
        }
        #endregion
        #endregion


        #region C# Interface
        /// <summary>
        /// The C# interface section gives direct access to the native calls. These three setters
        /// pass the caller's delegate to native code as given, without going through the static
        /// forwarding slots that the event accessors use.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDeviceTokenReceivedCallback(DeviceTokenReceivedFunc callback)
        {
            NativeNotificationSystem_SetDeviceTokenReceivedCallback(self, callback);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetNotificationReceivedCallback(NotificationReceivedFunc callback)
        {
            NativeNotificationSystem_SetNotificationReceivedCallback(self, callback);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAlertWasDismissedCallback(AlertWasDismissedFunc callback)
        {
            NativeNotificationSystem_SetAlertWasDismissedCallback(self, callback);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearLaunchNotifications()
        {
            NativeNotificationSystem_ClearLaunchNotifications(self);
        }

        /// <summary>
        /// The pointer is handed to native code unchanged; this method does not check what it
        /// points to.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BroadcastNotification(nint notification)
        {
            NativeNotificationSystem_BroadcastNotification(self, notification);
        }

        /// <summary>
        /// Unlike the BadgeNumber setter, this call runs on the calling thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetNotificationIconBadgeNumber(int iconBadgeNumber)
        {
            NativeNotificationSystem_SetNotificationIconBadgeNumber(self, iconBadgeNumber);
        }

        /// <summary>
        /// Passes every field through unchanged and does not cancel earlier notifications first,
        /// unlike the NotificationArgs overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ScheduleLocalNotification(int delaySeconds, string type, string message, string action, int iconBadgeNumber, string soundFileName, string userData)
        {
            NativeNotificationSystem_ScheduleLocalNotification(self, delaySeconds, type, message, action, iconBadgeNumber, soundFileName, userData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CancelAllLocalNotifications()
        {
            NativeNotificationSystem_CancelAllLocalNotifications(self);
        }

        /// <summary>
        /// Cancels by the same type string that scheduling passes as type, which the
        /// NotificationArgs path fills from messageTag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CancelLocalNotification(string type)
        {
            NativeNotificationSystem_CancelLocalNotification(self, type);
        }

        /// <summary>
        /// Routed through InvokeOnMainThread, unlike Register, which makes the same native call
        /// directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterForRemoteNotifications()
        {
            _PInvokeHelpers.InvokeOnMainThread(this, () => {
                NativeNotificationSystem_RegisterForRemoteNotifications(self);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnregisterForRemoteNotifications()
        {
            NativeNotificationSystem_UnregisterForRemoteNotifications(self);
        }

        /// <summary>
        /// Start, Pause and SimulateReceiveNotification each capture their argument in a lambda and
        /// run the native call through InvokeOnMainThread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start()
        {
            _PInvokeHelpers.InvokeOnMainThread(this, () => {
                NativeNotificationSystem_Start(self);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Pause()
        {
            _PInvokeHelpers.InvokeOnMainThread(this, () => {
                NativeNotificationSystem_Pause(self);
            });
        }

        /// <summary>
        /// Goes through native code with a marshalled notification pointer, unlike the static
        /// SimulateNotificationReceived, which raises the managed event directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SimulateReceiveNotification(nint notification)
        {
            _PInvokeHelpers.InvokeOnMainThread(this, () => {
                NativeNotificationSystem_SimulateReceiveNotification(self, notification);
            });
        }

        /// <summary>
        /// Runs on the calling thread, unlike SimulateReceiveNotification.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReceiveNotification(nint notification)
        {
            NativeNotificationSystem_ReceiveNotification(self, notification);
        }
        #endregion

        #region Field access
        public int EndpointFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return NativeNotificationSystem_GetEndpointFormat(self);
            }
        }
        /// <summary>
        /// Counts raw native entries, including any that LaunchNotifications would skip because
        /// they fail to parse.
        /// </summary>
        public long LaunchNotificationCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return NativeNotificationSystem_GetLaunchNotificationCount(self);
            }
        }
        /// <summary>
        /// Set-only. The current state is read on the calling thread, and when it already equals
        /// the value nothing is done: setting true while paused makes no native call. Otherwise the
        /// write runs on the main thread.
        /// </summary>
        public bool Paused
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (NativeNotificationSystem_GetPaused(self) == value)
                {
                    return;
                }
                _PInvokeHelpers.InvokeOnMainThread(this, () => {
                    NativeNotificationSystem_SetPaused(self, value);
                });
            }
        }
        public int KeyFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return NativeNotificationSystem_GetKeyFormat(self);
            }
        }
        /// <summary>
        /// Asks native code for the instance pointer on every access; only the Instance getter
        /// stores it.
        /// </summary>
        public static nint InstancePtr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return NativeNotificationSystem_GetInstancePtr();
            }
        }
        public bool HasNotificationsPending
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return NativeNotificationSystem_GetHasNotificationsPending(self);
            }
        }
        /// <summary>
        /// Set-only. It writes the token to native code, and a read is possible only through
        /// NativeNotificationSystem_GetDeviceToken.
        /// </summary>
        public string DeviceToken
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                NativeNotificationSystem_SetDeviceToken(self, value);
            }
        }
        #endregion
    }
}
