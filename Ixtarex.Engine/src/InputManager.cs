/*
 * Bridges managed code to a native input layer and turns its callbacks into static .NET events.
 * Initialize builds one Mouse, Keyboard and Gamepad, forwards their InputReceived to
 * OnInputReceived, and hands native code two callback sets. Native code then calls back when
 * devices connect or disconnect, which reruns CheckConnectedDevices, and when the on-screen
 * keyboard shows or hides. All state is static, and a non-null keyboard field is the initialized
 * flag that Initialize, DeInitialize and CheckConnectedDevices test. The remaining public methods
 * pass input events straight to native code, and a small registry tracks touch-end handlers
 * attached to UI controls.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public class InputManager
    {
        #region Public types
        /// <summary>
        /// Members take the implicit values 0, 1 and 2, and InputManager_IsDeviceConnected passes
        /// them to native code as that integer, so reordering members changes what native code
        /// receives.
        /// </summary>
        public enum InputDevice 
        {
            Mouse,
            Keyboard,
            Gamepad
        }

        /// <summary>
        /// Native code calls this with the screen size and the keyboard's rectangle; the six values
        /// are copied unchanged into KeyboardEventArgs.
        /// </summary>
        public delegate void KeyboardVisibilityCallback(int screenWidth, int screenHeight, int keyboardX, int keyboardY, int keyboardWidth, int keyboardHeight);

        /// <summary>
        /// Carries no data: native code only signals that something changed, and the managed side
        /// re-queries every device.
        /// </summary>
        public delegate void OnDeviceConnectionChangedFunction();
        #endregion

        #region Class variables

        /// <summary>
        /// Devices found connected at the last CheckConnectedDevices; a device is added only when
        /// absent, so each appears at most once.
        /// </summary>
        private static readonly List<IInputDevice> connectedDevices;
        /// <summary>
        /// Backing fields for the custom event accessors below, kept as fields so this class can
        /// raise them with ?.Invoke; each is null while it has no subscriber.
        /// </summary>
        private static Action<IInputDevice> onDeviceConnect;
        private static Action<IInputDevice> onDeviceDisconnect;
        private static Action<IInputDevice> onInputReceived;
        private static EventHandler<KeyboardEventArgs> onKeyboardWillShow;
        private static EventHandler<KeyboardEventArgs> onKeyboardWillHide;
        
        /// <summary>
        /// Created by Initialize and set back to null by DeInitialize.
        /// </summary>
        private static Mouse mouse;
        private static Keyboard keyboard;
        private static Gamepad gamepad;

        /// <summary>
        /// Passed to each Mouse that Initialize creates.
        /// </summary>
        public static readonly MouseSettings MouseSettings;

        /// <summary>
        /// Starts as a default instance from the static constructor and is replaced through the
        /// GamepadSettings property; Initialize hands it to the Gamepad it creates.
        /// </summary>
        private static GamepadSettings gamepadSettings;

        /// <summary>
        /// Built once in the static constructor and passed to native code; holding them in static
        /// fields keeps the delegate objects reachable, so the garbage collector cannot reclaim
        /// them while native code may still call them.
        /// </summary>
        private static OnDeviceConnectionChangedFunction OnDeviceConnectionChangedCallbackDelegate;

        private static KeyboardVisibilityCallback OnKeyboardWillShowDelegate;
        private static KeyboardVisibilityCallback OnKeyboardWillHideDelegate;

        #endregion

        #region Class internal functions and delegates

        /// <summary>
        /// "__Internal" resolves each entry point in the app's own binary rather than a separate
        /// library; Cdecl must match the native declarations, and U1 marshals bool as a single
        /// byte.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InputManager_ShowKeyboard")]
        private static extern void InputManager_ShowKeyboard([MarshalAs(UnmanagedType.U1)] bool visible);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InputManager_KeyboardEvent")]
        private static extern void InputManager_KeyboardEvent([MarshalAs(UnmanagedType.U1)] bool pressed, int key);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InputManager_ClearKeyboard")]
        private static extern void InputManager_ClearKeyboard();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InputManager_MouseMoveEvent")]
        private static extern void InputManager_MouseMoveEvent(float X, float Y);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InputManager_MousePressEvent")]
        private static extern void InputManager_MousePressEvent([MarshalAs(UnmanagedType.U1)] bool pressed, int buttonId, int X, int Y);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InputManager_MouseWheelEvent")]
        private static extern void InputManager_MouseWheelEvent(int id, int delta);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InputManager_TouchMoveEvent")]
        private static extern void InputManager_TouchMoveEvent(int Id, int X, int Y);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InputManager_TouchPressEvent")]
        private static extern void InputManager_TouchPressEvent([MarshalAs(UnmanagedType.U1)] bool pressed, int Id, int X, int Y);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InputManager_ResetTouches")]
        private static extern void InputManager_ResetTouches();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InputManager_GamepadButtonEvent")]
        private static extern void InputManager_GamepadButtonEvent([MarshalAs(UnmanagedType.U1)] bool pressed, int key);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InputManager_GamepadSensorEvent")]
        private static extern void InputManager_GamepadSensorEvent(int SensorId, float v1, float v2);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InputManager_UpdateGamepadState")]
        private static extern void InputManager_UpdateGamepadState();

        /// <summary>
        /// The enum argument crosses to native code as its underlying int.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InputManager_IsDeviceConnected")]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool InputManager_IsDeviceConnected(InputDevice device);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InputManager_IsGamepadConnected")]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool InputManager_IsGamepadConnected(int gamepadIndex);

        /// <summary>
        /// Native code keeps the function pointer until
        /// InputManager_UnregisterDeviceConnectionCallback.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InputManager_RegisterDeviceConnectionCallback")]
        private static extern void InputManager_RegisterDeviceConnectionCallback(OnDeviceConnectionChangedFunction callback);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InputManager_UnregisterDeviceConnectionCallback")]
        private static extern void InputManager_UnregisterDeviceConnectionCallback();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InputManager_RegisterKeyboardVisibilityCallback")]
        private static extern void InputManager_RegisterKeyboardVisibilityCallback(KeyboardVisibilityCallback showCallback, KeyboardVisibilityCallback hideCallback);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InputManager_UnregisterKeyboardVisibilityCallback")]
        private static extern void InputManager_UnregisterKeyboardVisibilityCallback();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InputManager_ShowCursor")]
        private static extern void InputManager_ShowCursor([MarshalAs(UnmanagedType.U1)] bool show);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InputManager_IsCursorVisible")]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool InputManager_IsCursorVisible();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InputManager_HasTouchCapabilities")]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool InputManager_HasTouchCapabilities();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InputManager_SetInputDeviceInUse")]
        private static extern void InputManager_SetInputDeviceInUse(int device);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InputManager_InputDeviceInUse")]
        private static extern int InputManager_InputDeviceInUse();

        #endregion

        #region Properties
        /// <summary>
        /// Returns the list itself, typed as IEnumerable, so callers see later connects and
        /// disconnects.
        /// </summary>
        public static IEnumerable<IInputDevice> ConnectedDevices
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return connectedDevices; }
        }

        /// <summary>
        /// Explicit accessors store subscribers in the private field that CheckConnectedDevices
        /// invokes.
        /// </summary>
        public static event Action<IInputDevice> OnDeviceConnect 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { onDeviceConnect += value; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { onDeviceConnect -= value; }
        }

        public static event Action<IInputDevice> OnDeviceDisconnect 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { onDeviceDisconnect += value; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { onDeviceDisconnect -= value; }
        }

        /// <summary>
        /// Raised with the device whose own InputReceived fired; sender and arguments of that event
        /// are dropped.
        /// </summary>
        public static event Action<IInputDevice> OnInputReceived 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { onInputReceived += value; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { onInputReceived -= value; }
        }

        /// <summary>
        /// Raised from the native keyboard callback with a null sender.
        /// </summary>
        public static event EventHandler<KeyboardEventArgs> KeyboardWillShow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { onKeyboardWillShow += value; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { onKeyboardWillShow -= value; }
        }

        public static event EventHandler<KeyboardEventArgs> KeyboardWillHide
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { onKeyboardWillHide += value; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { onKeyboardWillHide -= value; }
        }

        /// <summary>
        /// Null before Initialize and after DeInitialize.
        /// </summary>
        public static Mouse Mouse
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mouse; }
        }

        public static Keyboard Keyboard
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return keyboard; }
        }

        /// <summary>
        /// Write-only: there is no getter.
        /// </summary>
        public static GamepadSettings GamepadSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Stored for the Gamepad that the next Initialize creates.
                gamepadSettings = value;
                // Null before Initialize, so a value set then only reaches the gamepad through
                // gamepadSettings.
                if (gamepad != null)
                {
                    gamepad.Settings = value;
                }
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Runs once before the class is first used, so the settings and callback delegates exist
        /// before Initialize can register them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static InputManager()
        {
            connectedDevices = new List<IInputDevice>();
            MouseSettings = new MouseSettings();
            gamepadSettings = new GamepadSettings();
            // Each method-group conversion makes one delegate object; these exact objects are the
            // ones Initialize registers with native code.
            OnDeviceConnectionChangedCallbackDelegate = OnDeviceConnectionChangedCallback;
            OnKeyboardWillShowDelegate = OnKeyboardWillShow;
            OnKeyboardWillHideDelegate = OnKeyboardWillHide;
        }
        #endregion

        #region PublicFunctions

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Initialize()
        {
            // The devices are made once: each new one takes the native callbacks from the last.
            if (keyboard != null)
            {
                return;
            }
            // Mouse and gamepad take the settings held at this moment, so settings assigned before
            // Initialize apply to the devices it builds.
            mouse = new Mouse(MouseSettings);
            keyboard = new Keyboard();
            gamepad = new Gamepad(gamepadSettings);
            // Subscriptions come before the first device check, so input arriving right after
            // Initialize already reaches OnInputReceived.
            mouse.InputReceived += Mouse_InputReceived;
            keyboard.InputReceived += Keyboard_InputReceived;
            gamepad.InputReceived += Gamepad_InputReceived;
            // CheckConnectedDevices runs last because it returns early while keyboard is null;
            // that first check raises OnDeviceConnect for each device already connected, reaching
            // handlers added before Initialize.
            RegisterDeviceConnectionCallback(OnDeviceConnectionChangedCallbackDelegate);
            RegisterKeyboardVisibilityCallback(OnKeyboardWillShowDelegate, OnKeyboardWillHideDelegate);
            CheckConnectedDevices();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DeInitialize()
        {
            // Returns when not initialized, so a second DeInitialize does nothing.
            if (keyboard == null)
            {
                return;
            }
            // Native callbacks come off before the device fields are cleared; the delegate objects
            // stay in their static fields, so a later Initialize registers the same objects again.
            UnregisterDeviceConnectionCallback();
            UnregisterKeyboardVisibilityCallback();
            mouse.InputReceived -= Mouse_InputReceived;
            keyboard.InputReceived -= Keyboard_InputReceived;
            gamepad.InputReceived -= Gamepad_InputReceived;
            // Mouse and keyboard are disposed here; the gamepad is only unsubscribed and dropped.
            mouse.Dispose();
            keyboard.Dispose();
            mouse = null;
            keyboard = null;
            gamepad = null;
            // Cleared without raising OnDeviceDisconnect; after a later Initialize the first check
            // raises OnDeviceConnect again for each connected device.
            connectedDevices.Clear();
        }

        /// <summary>
        /// A device that is connected now and wasn't joins ConnectedDevices (OnDeviceConnect), one
        /// that no longer is leaves it (OnDeviceDisconnect).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CheckConnectedDevices()
        {        
            // Before Initialize the device fields are null, so there is nothing to check.
            if (keyboard == null)
            {
                return;
            }
            // The fixed order mouse, keyboard, gamepad is the order in which their events fire
            // within one call.
            foreach (IInputDevice device in new IInputDevice[] { mouse, keyboard, gamepad })
            {
                // Refreshes IsConnected from the device before it is compared with the list.
                device.CheckDeviceConnected();
                bool known = connectedDevices.Contains(device);
                // A gamepad plugged in gives IsConnected true and known false, so it is added and
                // OnDeviceConnect fires; a later call with it still connected matches neither
                // branch and raises nothing; once unplugged, known is true, so it is removed and
                // OnDeviceDisconnect fires.
                if (device.IsConnected && !known)
                {
                    connectedDevices.Add(device);
                    onDeviceConnect?.Invoke(device);
                }
                else if (!device.IsConnected && known)
                {
                    connectedDevices.Remove(device);
                    onDeviceDisconnect?.Invoke(device);
                }
            }
        }

        /// <summary>
        /// Asks native code directly by index; it neither reads nor changes connectedDevices and
        /// raises no event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsGamepadConnected(int gamepadIndex)
        {
            return InputManager_IsGamepadConnected(gamepadIndex);
        }
        #endregion

        #region Private event handlers

        /// <summary>
        /// This and the two handlers below turn one device's event into OnInputReceived, passing
        /// the device field rather than the sender.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void Mouse_InputReceived(object sender, EventArgs e)
        {
            onInputReceived?.Invoke(mouse);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void Keyboard_InputReceived(object sender, EventArgs e)
        {
            onInputReceived?.Invoke(keyboard);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void Gamepad_InputReceived(object sender, EventArgs e)
        {
            onInputReceived?.Invoke(gamepad);
        }

        /// <summary>
        /// MonoPInvokeCallback marks a static method that native code may call through a function
        /// pointer under Mono's ahead-of-time compilation; native code only signals a change, and
        /// the full device check runs here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]

        [MonoTouch.MonoPInvokeCallback(typeof(OnDeviceConnectionChangedFunction))]
        static void OnDeviceConnectionChangedCallback()
        {
            CheckConnectedDevices();
        }

        /// <summary>
        /// Also public, so managed code can raise KeyboardWillShow directly with the same
        /// arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoTouch.MonoPInvokeCallback(typeof(KeyboardVisibilityCallback))]
        public static void OnKeyboardWillShow(int screenWidth, int screenHeight, int keyboardX, int keyboardY, int keyboardWidth, int keyboardHeight)
        {
            // A new KeyboardEventArgs is built for every call, so handlers never share one
            // instance.
            onKeyboardWillShow?.Invoke(null, KeyboardArgs(screenWidth, screenHeight, keyboardX, keyboardY, keyboardWidth, keyboardHeight));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoTouch.MonoPInvokeCallback(typeof(KeyboardVisibilityCallback))]
        public static void OnKeyboardWillHide(int screenWidth, int screenHeight, int keyboardX, int keyboardY, int keyboardWidth, int keyboardHeight)
        {
            onKeyboardWillHide?.Invoke(null, KeyboardArgs(screenWidth, screenHeight, keyboardX, keyboardY, keyboardWidth, keyboardHeight));
        }

        /// <summary>
        /// Copies the six values unchanged, in whatever units native code reports.
        /// </summary>
        private static KeyboardEventArgs KeyboardArgs(int screenWidth, int screenHeight, int keyboardX, int keyboardY, int keyboardWidth, int keyboardHeight)
        {
            return new KeyboardEventArgs
            {
                ScreenWidth = screenWidth,
                ScreenHeight = screenHeight,
                KeyboardX = keyboardX,
                KeyboardY = keyboardY,
                KeyboardWidth = keyboardWidth,
                KeyboardHeight = keyboardHeight,
            };
        }
        #endregion

        #region Platform library bridge exposed public functions

        /// <summary>
        /// Each bridge method below forwards its arguments unchanged to the native entry point of
        /// the same name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowKeyboard([MarshalAs(UnmanagedType.U1)] bool visible)
        {
            InputManager_ShowKeyboard(visible);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void KeyboardEvent([MarshalAs(UnmanagedType.U1)] bool pressed, int key)
        {
            InputManager_KeyboardEvent(pressed, key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearKeyboard()
        {
            InputManager_ClearKeyboard();
        }

        /// <summary>
        /// Move takes float coordinates while press takes int ones, matching the native signatures.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void MouseMoveEvent(float X, float Y)
        {
            InputManager_MouseMoveEvent(X, Y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void MousePressEvent([MarshalAs(UnmanagedType.U1)] bool pressed, int buttonId, int X, int Y)
        {
            InputManager_MousePressEvent(pressed, buttonId, X, Y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void MouseWheelEvent(int id, int delta)
        {
            InputManager_MouseWheelEvent(id, delta);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TouchMoveEvent(int Id, int X, int Y)
        {
            InputManager_TouchMoveEvent(Id, X, Y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TouchPressEvent([MarshalAs(UnmanagedType.U1)] bool pressed, int Id, int X, int Y)
        {
            InputManager_TouchPressEvent(pressed, Id, X, Y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ResetTouches()
        {
            InputManager_ResetTouches();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GamepadButtonEvent([MarshalAs(UnmanagedType.U1)] bool pressed, int key)
        {
            InputManager_GamepadButtonEvent(pressed, key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GamepadSensorEvent(int SensorId, float v1, float v2)
        {
            InputManager_GamepadSensorEvent(SensorId, v1, v2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateGamepadState()
        {
            InputManager_UpdateGamepadState();
        }

        /// <summary>
        /// A caller passing its own delegate must keep that delegate reachable itself, as
        /// Initialize does with OnDeviceConnectionChangedCallbackDelegate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterDeviceConnectionCallback(OnDeviceConnectionChangedFunction callback)
        {
            InputManager_RegisterDeviceConnectionCallback(callback);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UnregisterDeviceConnectionCallback()
        {
            InputManager_UnregisterDeviceConnectionCallback();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterKeyboardVisibilityCallback(KeyboardVisibilityCallback showCallback, KeyboardVisibilityCallback hideCallback)
        {
            InputManager_RegisterKeyboardVisibilityCallback(showCallback, hideCallback);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UnregisterKeyboardVisibilityCallback()
        {
            InputManager_UnregisterKeyboardVisibilityCallback();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowCursor([MarshalAs(UnmanagedType.U1)] bool show)
        {
            InputManager_ShowCursor(show);
        }

        /// <summary>
        /// Takes a plain int, not an InputDevice value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetInputDeviceInUse(int device)
        {
            InputManager_SetInputDeviceInUse(device);
        }
        #endregion

        #region UI controls
        /// <summary>
        /// The touch-end handlers registered for each UI control, so a control's handlers can be taken off
        /// together.
        /// </summary>
        private static readonly Dictionary<UI.Flash.Display.InteractiveObject, List<UI.Flash.Display.TouchEventHandler>> registeredControls = new Dictionary<UI.Flash.Display.InteractiveObject, List<UI.Flash.Display.TouchEventHandler>>();

        /// <summary>
        /// A touch that ends on the control (a button of a screen) calls the handler until the control is
        /// unregistered.
        /// </summary>
        public static void RegisterControl(UI.Flash.Display.InteractiveObject control, UI.Flash.Display.TouchEventHandler handler)
        {
            // The first registration for a control creates its list; a null control throws from
            // the dictionary lookup.
            if (!registeredControls.TryGetValue(control, out var handlers))
                registeredControls[control] = handlers = new List<UI.Flash.Display.TouchEventHandler>();
            // The same handler registered twice is listed twice and attached twice, so one touch
            // end calls it twice.
            handlers.Add(handler);
            control.TouchEnd += handler;
        }

        /// <summary>
        /// Takes the handler off the control; with no handler named, every handler registered for it.
        /// </summary>
        public static void UnregisterControl(UI.Flash.Display.InteractiveObject control, UI.Flash.Display.TouchEventHandler handler = null)
        {
            // A control never registered, or already fully removed, is left alone.
            if (!registeredControls.TryGetValue(control, out var handlers))
                return;
            // FindAll copies the matches into a new list, so removing from handlers inside the
            // loop does not disturb the enumeration. With H registered twice and G once,
            // UnregisterControl(c, H) finds [H, H] and removes one H from the event and the list
            // per pass, leaving [G]; UnregisterControl(c) then removes G as well.
            foreach (var registered in handlers.FindAll(h => handler == null || h == handler))
            {
                control.TouchEnd -= registered;
                handlers.Remove(registered);
            }
            // Dropping the empty entry stops the dictionary from holding the control, and a later
            // RegisterControl starts a fresh list.
            if (handlers.Count == 0)
                registeredControls.Remove(control);
        }
        #endregion
    }
}
