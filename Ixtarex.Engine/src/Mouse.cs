/*
 * Turns a natively driven mouse into per-source float signals that listeners can subscribe to. The
 * constructor creates the native object with three static callbacks, and those callbacks forward
 * to the most recently constructed Mouse. Button presses reach listeners at once. Each Dispatch
 * call polls pointer movement and the wheel, splits each into a positive and a negative source,
 * and queues them until DispatchChanges delivers them in order. Binding maps its own indices onto
 * InputSources and remembers, per Mouse, which listener it attached, so it can replace or remove
 * that listener later.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ixtarex.Engine.Input;

namespace Ixtarex.Engine
{
    public class Mouse : IInputDevice, System.IDisposable, INativeReference
    {
        /// <summary>
        /// Each value is also the key of one notifier, and the constructor creates notifiers by
        /// counting names from 0, so values must stay contiguous from 0.
        /// </summary>
        public enum InputSource
        {
            LeftButton      = 0,
            RightButton     = 1,
            MiddleButton    = 2,
            NegativeX       = 3,
            PositiveX       = 4,
            NegativeY       = 5,
            PositiveY       = 6,
            WheelPositive   = 7,
            WheelNegative   = 8
        }
        
        /// <summary>
        /// Groups one or more input sources under indices 0..n-1, in the order given to the
        /// constructor, and tracks per Mouse the listener bound at each index.
        /// </summary>
        public class Binding : IInputSourceBinding
        {
            /// <summary>
            /// One record per distinct Mouse that has been bound; records stay after Unbind and are
            /// removed only by UnbindAll.
            /// </summary>
            private readonly List<BindingRecord> bindingRecords;

            public readonly InputSource[] InputSources;

            private class BindingRecord
            {
                /// <summary>
                /// Parallel to InputSources: slot i holds the listener currently attached to
                /// InputSources[i] on Mouse, or null.
                /// </summary>
                public Action<float>[] ActionListeners;
                public Mouse Mouse;
            } 

            /// <summary>
            /// The first parameter guarantees at least one source, so index 0 always exists; for
            /// example, Binding(PositiveX, NegativeX) gives index 0 = PositiveX and index 1 =
            /// NegativeX.
            /// </summary>
            public Binding(InputSource inputSource, params InputSource[] inputSources)
            {
                var sources = new List<InputSource>();
                sources.Add(inputSource);
                sources.AddRange(inputSources);
                InputSources = sources.ToArray();
                bindingRecords = new List<BindingRecord>();
            }
            
            public void Bind(IInputDevice device, Action<float> action)
            {
                // Binds the first source, index 0.
                Bind(device, 0, action);
            }

            /// <summary>
            /// Detaches the given action, not the stored one, from the source at input on every
            /// record whose Mouse matches, then clears that slot while keeping the record.
            /// </summary>
            public void Unbind(IInputDevice device, int input, Action<float> action)
            {
                var mouse = device as Mouse; 
                for (int i = 0; i < bindingRecords.Count; i++)
                {
                    var br = bindingRecords[i];
                    if(br.Mouse == mouse)
                    {
                        br.Mouse.RemoveListener(InputSources[input], action);
                        br.ActionListeners[input] = null;
                    }
                }
            }
            
            public void Bind(IInputDevice device, int input, Action<float> action)
            {
                var mouse = device as Mouse;
                // Devices other than Mouse are ignored without any error.
                if (mouse == null)
                {
                    return;
                }
                BindingRecord bindingRecord = null;
                // Reuses the existing record for this Mouse, so each Mouse has at most one record.
                foreach (var br in bindingRecords)
                {
                    if (br.Mouse == mouse)
                    {
                        bindingRecord = br;
                        break;
                    }
                }
                if (bindingRecord == null)
                {
                    bindingRecord = new BindingRecord
                    {
                        ActionListeners = new Action<float>[InputSources.Length],
                        Mouse = mouse
                    };
                    bindingRecords.Add(bindingRecord);
                }
                // Detaches whatever was bound at this index before storing the new action, so
                // rebinding replaces a listener instead of stacking another; on a fresh record the
                // slot is null and removing it changes nothing.
                mouse.RemoveListener(InputSources[input], bindingRecord.ActionListeners[input]);
                bindingRecord.ActionListeners[input] = action;
                
                mouse.AddListener(InputSources[input], action);
            }

            /// <summary>
            /// Detaches every stored listener from its Mouse, clears the slots, then drops all
            /// records, so later Bind calls start from empty.
            /// </summary>
            public void UnbindAll()
            {
                foreach (var br in bindingRecords)
                {
                    for (int i = 0; i < br.ActionListeners.Length; i++)
                    {
                        br.Mouse.RemoveListener(InputSources[i], br.ActionListeners[i]);
                        br.ActionListeners[i] = null;
                    }
                }
                bindingRecords.Clear();
            }
        }
        
        /// <summary>
        /// Crosses the native boundary as its integer value in both the imported calls and the
        /// button callback.
        /// </summary>
        public enum Button
        {
            Left    = 0,
            Right   = 1,
            Middle  = 2
        }

        /// <summary>
        /// Filled with one notifier per InputSource in the constructor, so indexing by any enum
        /// value finds a key.
        /// </summary>
        private readonly Dictionary<InputSource, MouseChangeNotifier> notifiers;
        /// <summary>
        /// Axis and wheel changes wait here between Dispatch and DispatchChanges; only
        /// DispatchChanges drains it.
        /// </summary>
        private readonly Queue<MouseChange> mouseChangeQueue;
        private readonly Queue<MouseChange> uniqueChangeQueue;

        /// <summary>
        /// Holds all listeners of one source as a single multicast delegate; replacing the notifier
        /// object in the dictionary drops them all at once.
        /// </summary>
        private class MouseChangeNotifier
        {
            public event Action<float> OnChanged
            {
                add => onChanged += value;
                remove => onChanged -= value;
            }
            
            /// <summary>
            /// Records the value, then calls every listener in subscription order; with no
            /// listeners only the value is kept.
            /// </summary>
            public void NotifyChange(float newValue)
            {
                LastValue = newValue;
                onChanged?.Invoke(newValue);
            }
            
            private float LastValue
            {
                set
                {
                    lastValue = value;
                }
            }
            
            private Action<float> onChanged;

            private float lastValue;
        } 

        /// <summary>
        /// Raised only from OnButtonChanged, after that button's listeners have run; movement and
        /// wheel changes do not raise it.
        /// </summary>
        public event EventHandler InputReceived
        {
            add => onInputReceived += value;
            remove => onInputReceived -= value;
        }

        private EventHandler onInputReceived;

        private struct MouseChange
        {
            public readonly InputSource Input;
            public readonly float Value;

            public MouseChange(InputSource input, float value)
            {
                Input   = input;
                Value   = value;
            }
        }

        private float wheel;

        private readonly MouseSettings settings;

        /// <summary>
        /// Static fields keep these delegates reachable while the type is loaded, so the function
        /// pointers handed to native code stay valid.
        /// </summary>
        private static OnButtonChangedFunction OnButtonStateChangedCallbackDelegate;
        private static OnPositionChangedFunction OnPositionStateChangedCallbackDelegate;
        private static OnWheelChangedFunction OnWheelStateChangedCallbackDelegate;

        /// <summary>
        /// Last constructed Mouse; every native callback is routed to it, and callbacks arriving
        /// while it is null are dropped by the null-conditional calls.
        /// </summary>
        private static Mouse instance;

        #region Native

        /// <summary>
        /// "__Internal" resolves the entry point among symbols linked into the running executable,
        /// not a separate library.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "Mouse_Destruct")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void Mouse_Destruct(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "Mouse_Construct")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern System.IntPtr Mouse_Construct(Ixtarex.Engine.Mouse.OnButtonChangedFunction buttonChangedCallback, Ixtarex.Engine.Mouse.OnPositionChangedFunction positionChangedCallback, Ixtarex.Engine.Mouse.OnWheelChangedFunction wheelChangedCallback);
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative(Ixtarex.Engine.Mouse.OnButtonChangedFunction buttonChangedCallback, Ixtarex.Engine.Mouse.OnPositionChangedFunction positionChangedCallback, Ixtarex.Engine.Mouse.OnWheelChangedFunction wheelChangedCallback)
        {
            this.InitSelf(Mouse_Construct(buttonChangedCallback, positionChangedCallback, wheelChangedCallback));
        }
        
        /// <summary>
        /// U1 marshals the native result as a one-byte boolean.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "Mouse_GetIsConnected")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private static extern bool Mouse_GetIsConnected(System.IntPtr self);
        
        /// <summary>
        /// Writes a Vector2 into the caller-provided buffer at ret instead of returning it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "Mouse_GetPosition")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void Mouse_GetPosition(System.IntPtr self, System.IntPtr ret);
        
        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "Mouse_GetDownCount")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern int Mouse_GetDownCount(System.IntPtr self, Ixtarex.Engine.Mouse.Button btn);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "Mouse_GetUpCount")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern int Mouse_GetUpCount(System.IntPtr self, Ixtarex.Engine.Mouse.Button btn);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "Mouse_GetWheel")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern float Mouse_GetWheel(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "Mouse_IsDown")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private static extern bool Mouse_IsDown(System.IntPtr self, Ixtarex.Engine.Mouse.Button btn);
        
        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "Mouse_IsUp")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private static extern bool Mouse_IsUp(System.IntPtr self, Ixtarex.Engine.Mouse.Button btn);
        
        #endregion Native

        /// <summary>
        /// Marks the static method so native code can call it under ahead-of-time compilation; it
        /// forwards to instance.
        /// </summary>
        [MonoTouch.MonoPInvokeCallback(typeof(Mouse.OnButtonChangedFunction))]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void OnButtonChangedCallback(Ixtarex.Engine.Mouse.Button button, bool isDown)
        {
            instance?.OnButtonChanged(button, isDown);
        }

        [MonoTouch.MonoPInvokeCallback(typeof(Mouse.OnPositionChangedFunction))]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void OnPositionChangedCallback(float x, float y)
        {
            instance?.OnPositionChanged(new Vector2(x, y));
        }

        [MonoTouch.MonoPInvokeCallback(typeof(Mouse.OnWheelChangedFunction))]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void OnWheelChangedCallback(float scrollAmount)
        {
            instance?.OnWheelChanged(scrollAmount);
        }
        
        /// <summary>
        /// Notifiers and queues are created before native construction, and instance is set just
        /// before it, so a callback routed through instance finds every notifier in place.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Mouse(MouseSettings settings)
        {
            this.settings = settings;
            
            notifiers = new Dictionary<InputSource, MouseChangeNotifier>();
            // Creates keys 0..8 by counting names, relying on InputSource values being contiguous
            // from 0.
            for (int i = 0; i < Enum.GetNames(typeof(InputSource)).Length; i++)
            {
                notifiers.Add((InputSource) i, new MouseChangeNotifier());
            }
            mouseChangeQueue = new Queue<MouseChange>();
            uniqueChangeQueue = new Queue<MouseChange>();

            // Replaces any previously constructed Mouse as the target of all native callbacks.
            instance = this;
            ConstructNative(OnButtonStateChangedCallbackDelegate, OnPositionStateChangedCallbackDelegate, OnWheelStateChangedCallbackDelegate);
        }

        /// <summary>
        /// Runs before the first instance is built, so the delegate fields are already set when the
        /// constructor passes them to native code.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static Mouse()
        {
            OnButtonStateChangedCallbackDelegate = OnButtonChangedCallback;
            OnPositionStateChangedCallbackDelegate = OnPositionChangedCallback;
            OnWheelStateChangedCallbackDelegate = OnWheelChangedCallback;
        }

        /// <summary>
        /// Read from native code on every access.
        /// </summary>
        public float Wheel => Mouse_GetWheel((this as INativeReference).Self);

        public bool IsConnected => Mouse_GetIsConnected((this as INativeReference).Self);

        DeviceConnection IInputDevice.Connection { get; } = new DeviceConnection();
        /// <summary>
        /// This interface flag lives in Connection, separate from the public IsConnected, which
        /// asks native code directly.
        /// </summary>
        bool IInputDevice.IsConnected { get { return ((IInputDevice)this).Connection.IsConnected; } set { ((IInputDevice)this).Connection.IsConnected = value; } }
        /// <summary>
        /// Passes this device and the current native connection state to Connection.Check.
        /// </summary>
        public void CheckDeviceConnected() { ((IInputDevice)this).Connection.Check(this, IsConnected); }
        
        /// <summary>
        /// Each call queues six changes, four axis halves followed by two wheel halves; listeners
        /// receive them only when DispatchChanges runs.
        /// </summary>
        public void Dispatch(Time dt)
        {
            UpdateAxis(dt);
            UpdateWheel(dt);
        } 
        
        #region RemoteDispatch related
        public void DispatchChanges()
        {
            // Delivers in enqueue order, so after one Dispatch listeners see PositiveX, NegativeX,
            // PositiveY, NegativeY, WheelPositive, WheelNegative.
            while (mouseChangeQueue.Count > 0)
            {
                var change = mouseChangeQueue.Dequeue();
                notifiers[change.Input].NotifyChange(change.Value);
            }
        }

        #endregion

        /// <summary>
        /// Runs inside the native callback, so button listeners fire immediately instead of going
        /// through the queue; a value outside the three buttons returns before any notification.
        /// </summary>
        private void OnButtonChanged(Button button, bool isDown)
        {
            InputSource source;
            switch (button)
            {
                case Button.Left:
                    source = InputSource.LeftButton;
                    break;
                case Button.Right:
                    source = InputSource.RightButton;
                    break;
                case Button.Middle:
                    source = InputSource.MiddleButton;

                    break;
                default:
                    return;
            }

            // Buttons report 1 while pressed and 0 when released.
            var value = isDown ? 1.0f : 0.0f;
            notifiers[source].NotifyChange(value);
            
            onInputReceived?.Invoke(this, EventArgs.Empty);
            
        }

        /// <summary>
        /// The pointer's place on the screen (pixels from the top left), as the device last gave it.
        /// </summary>
        public Vector2 Position { get; private set; }

        /// <summary>
        /// Movement reaches listeners through polling in UpdateAxis, not through this callback: it
        /// only keeps the pointer's place.
        /// </summary>
        private void OnPositionChanged(Vector2 position)
        {
            Position = position;
        }

        private void OnWheelChanged(float scrollAmount)
        {
            //Do nothing
        }

        /// <summary>
        /// Reads a Vector2 from native code, scales it by 20 and splits each axis into two
        /// non-negative sources; a zero axis queues 0 for both halves, so listeners still get a
        /// value on every Dispatch.
        /// </summary>
        private void UpdateAxis(Time dt)
        {
            // Get Offset
            var buffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Vector2)));
            Vector2 axis;
            // The unmanaged buffer is freed in finally even if the native call or the copy throws.
            try
            {
                Mouse_GetPosition((this as INativeReference).Self, buffer);
                axis = (Vector2)Marshal.PtrToStructure(buffer, typeof(Vector2));
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
            
            // Fix Offset
            var axisScaled = new Vector2(axis.X * 20.0f, axis.Y * 20.0f);

            // For example, axis.X = -0.5 scales to -10, so PositiveX gets 0 and NegativeX gets 10.
            mouseChangeQueue.Enqueue(new MouseChange(InputSource.PositiveX, System.Math.Max(axisScaled.X, 0.0f)));
            mouseChangeQueue.Enqueue(new MouseChange(InputSource.NegativeX, System.Math.Max(-axisScaled.X, 0.0f)));
            mouseChangeQueue.Enqueue(new MouseChange(InputSource.PositiveY, System.Math.Max(axisScaled.Y, 0.0f)));
            mouseChangeQueue.Enqueue(new MouseChange(InputSource.NegativeY, System.Math.Max(-axisScaled.Y, 0.0f)));
        }

        /// <summary>
        /// Splits the wheel the same way: wheel = -2 queues WheelPositive 0 and WheelNegative 2.
        /// </summary>
        private void UpdateWheel(Ixtarex.Engine.Time dt)
        {
            wheel = Wheel;
            mouseChangeQueue.Enqueue(new MouseChange(InputSource.WheelPositive, System.Math.Max(wheel, 0.0f)));
            mouseChangeQueue.Enqueue(new MouseChange(InputSource.WheelNegative, System.Math.Max(-wheel, 0.0f)));
        }
        
        private void AddListener(InputSource input, Action<float> onChanged)
        {
            notifiers[input].OnChanged += onChanged;
        }
        
        /// <summary>
        /// Replaces the notifier, discarding every listener of this source, whereas the overload
        /// below removes only one.
        /// </summary>
        private void RemoveListener(InputSource input)
        {
            notifiers[input] = new MouseChangeNotifier();
        }

        /// <summary>
        /// Removing a delegate that is not subscribed, or null, leaves the notifier unchanged.
        /// </summary>
        private void RemoveListener(InputSource input, Action<float> onChanged)
        {
            notifiers[input].OnChanged -= onChanged;
        }

        /// <summary>
        /// Drops all listeners on the source, then subscribes only onChanged.
        /// </summary>
        private void UpdateListener(InputSource input, Action<float> onChanged)
        {
            NewListener(input);
            AddListener(input, onChanged);
        }
        
        private void NewListener(InputSource input)
        {
            notifiers[input] = new MouseChangeNotifier();
        }

        private void CleanListener(InputSource input)
        {
            notifiers[input] = new MouseChangeNotifier();
        }

        #region Cleanup

        /// <summary>
        /// The native caller passes isDown as a one-byte value, hence U1.
        /// </summary>
        public delegate void OnButtonChangedFunction(Button button, [MarshalAs(UnmanagedType.U1)] bool isDown);
        public delegate void OnPositionChangedFunction(float x, float y);
        public delegate void OnWheelChangedFunction(float scrollAmount);
        
        protected event System.Action Disposing
        {
            add
            {
                this.onDisposing += value;
            }
            remove
            {
                this.onDisposing -= value;
            }
        }
        
        /// <summary>
        /// Native object handle from Mouse_Construct; zero until InitSelf runs.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
        private IntPtr self;
        
        [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
        System.IntPtr Ixtarex.Engine.INativeReference.Self
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return 
                    this.self;
            }
        }
        private System.Action onDisposing;
        
        private bool autoDestroy;
        
        private bool disposed;
        
        /// <summary>
        /// Stores the native handle, and autoDestroy decides whether CloseHandle may free it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void InitSelf(System.IntPtr _self, bool autoDestroy = true)
        {
            this.self = _self;
            this.autoDestroy = autoDestroy;
        }
        
        /// <summary>
        /// Frees the handle only when it is non-zero and autoDestroy is set, then zeroes it so a
        /// second call does nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            if (this.self != System.IntPtr.Zero && this.autoDestroy)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(this.self);
                this.self = System.IntPtr.Zero;
            }
        }
        
        /// <summary>
        /// Both Dispose entry points run the same path and suppress finalization.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void System.IDisposable.Dispose()
        {
            this.Dispose2(true);
            System.GC.SuppressFinalize(this);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            this.Dispose2(true);
            System.GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// The disposed flag makes repeat calls return early; Disposing handlers run once and are
        /// cleared before the native object is destroyed, so the handle is still valid while they
        /// run.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            if (this.disposed)
                return;
            if (this.onDisposing != null)
            {
                this.onDisposing();
                this.onDisposing = null;
            }
            Mouse_Destruct((this as INativeReference).Self);
            this.disposed = true;
        }

        #endregion
    }
}
