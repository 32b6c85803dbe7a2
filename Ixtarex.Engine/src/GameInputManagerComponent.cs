/*
 * Turns keyboard events and polled input devices into per-key states, key-combo callbacks and
 * committed game inputs. The keyboard's KeyChangedEvent drives OnKeyChanged, which updates the
 * combos and the KeyState array and raises the key events. Each OnUpdate clears the transitional
 * flags set since the previous update. Then DispatchInputs polls the devices, drops disconnected
 * ones and rebinds the registrations, and each distinct bound input commits and resets in
 * ascending InputCommitOrder. Init loads presets from YAML, and BindGameInput binds an input
 * through a preset to each compatible connected device, so OnStart must have run to fill the
 * device list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.Input;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Util.Configuration;
using YamlDotNet.Serialization;

namespace Ixtarex.Engine
{
    [Component("Input/Game Input Manager", true)]
    public class GameInputManagerComponent : Component, IFastAccess
    {
        /// <summary>
        /// One entry per key, indexed by the key's integer value. KeyState is a struct, so the code
        /// takes entries by ref; changes made through a copy would be lost.
        /// </summary>
        private readonly KeyState[] keyboardKeyStates = new KeyState[Keyboard.KEY_NUM];
        /// <summary>
        /// Keys whose WasPressed or WasReleased flag was set, so ClearKeyTransitionalStates resets
        /// only those keys and not the whole array.
        /// </summary>
        private readonly Queue<Keyboard.Key> keysWithTransitionalState = new Queue<Keyboard.Key>();
        /// <summary>
        /// Combos created by the Add listener methods. A combo whose Keys match the requested
        /// sequence by ScrambledEquals is reused instead of a new one being added.
        /// </summary>
        private readonly List<KeyCombo> keyCombos = new List<KeyCombo>();
        private Keyboard _keyboard;
        /// <summary>
        /// One entry per input and compatible device pair made by BindGameInput. The same input can
        /// appear several times, which is why OnUpdate applies Distinct.
        /// </summary>
        private List<RegisteredInput> registeredInputs = new List<RegisteredInput>();
        /// <summary>
        /// Filled by OnDeviceConnected and pruned in DispatchInputs once a device reports that it
        /// is no longer connected.
        /// </summary>
        private readonly List<IInputDevice> connectedDevices = new List<IInputDevice>();
        /// <summary>
        /// Keyed by preset name; Init clears it and refills it, and Dictionary.Add throws if two
        /// presets share a name.
        /// </summary>
        public Dictionary<string, GameInputPreset> loadedPresets = new Dictionary<string, GameInputPreset>();

        /// <summary>
        /// Whether the input plays (the manager is enabled); off, it reads no device.
        /// </summary>
        public bool EnableInput
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        /// <summary>
        /// Write-only. Switching keyboards moves the OnKeyChanged subscription, so at most one
        /// keyboard feeds this manager. Assigning the same keyboard again returns early, so
        /// OnUpdate's assignment every frame never subscribes twice.
        /// </summary>
        private Keyboard keyboard
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_keyboard == value)
                    return;

                if (_keyboard != null)
                {
                    _keyboard.KeyChangedEvent -= OnKeyChanged;
                    _keyboard = null;
                }

                if (value != null)
                {
                    _keyboard = value;
                    _keyboard.KeyChangedEvent += OnKeyChanged;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnKeyChanged(Keyboard.Key key, bool pressed)
        {
            // Taken by ref so that the flag and IsPressed changes below land in the array element,
            // not in a copy.
            ref KeyState keyState = ref keyboardKeyStates[(int)key];

            // The combos of the key follow it; a combo's listener may remove it.
            foreach (KeyCombo combo in keyCombos.ToArray())
            {
                if (pressed)
                    combo.OnKeyPress(key);
                else
                    combo.OnKeyRelease(key);
            }

            // Then the listeners of the key presses and releases hear it.
            if (pressed)
                KeyPressedEvent?.Invoke(key);
            else
                KeyReleasedEvent?.Invoke(key);

            // Reads the flags before they are recomputed below. A key that already has a flag set
            // is not queued again before the next clear.
            if (!keyState.WasPressed && !keyState.WasReleased)
                keysWithTransitionalState.Enqueue(key);

            // Example: a press of a key that was up gives WasPressed true and WasReleased false. A
            // second press event while the key is held gives both false, so a repeat does not
            // count as a new press.
            keyState.WasPressed = pressed && !keyState.IsPressed;
            keyState.WasReleased = !pressed && keyState.IsPressed;
            // Assigned last, so the Was flags above see the old value. The setter fires the key's
            // own PressEvent or ReleaseEvent only when the state actually changes.
            keyState.IsPressed = pressed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearKeyTransitionalStates()
        {
            // Runs at the start of each OnUpdate, so a Was flag stays set from its key event until
            // the next update.
            while (keysWithTransitionalState.Count > 0)
            {
                ref KeyState keyState = ref keyboardKeyStates[(int)keysWithTransitionalState.Dequeue()];

                keyState.WasReleased = false;
                keyState.WasPressed = false;
            }
        }

        /// <summary>
        /// With no extra keys, the listener goes on the single key's PressEvent. Otherwise key and
        /// keys together form a combo, and the listener fires once all of the combo's keys are
        /// down.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddKeyPressListener(Action listener, Keyboard.Key key, params Keyboard.Key[] keys)
        {
            if (keys.Length == 0)
            {
                ref KeyState keyState = ref keyboardKeyStates[(int)key];

                keyState.PressEvent += listener;
            }
            else
            {
                // The sequence is key followed by keys in order; for example, key A with keys [B,
                // C] gives [A, B, C].
                int sequenceLength = keys.Length + 1;
                Keyboard.Key[] sequence = new Keyboard.Key[sequenceLength];

                sequence[0] = key;

                for (int i = 0; i < keys.Length; ++i)
                    sequence[i + 1] = keys[i];

                // Reusing the matching combo keeps one KeyCombo per key set, so all of that set's
                // listeners share a single press state.
                foreach (KeyCombo otherCombo in keyCombos)
                    if (otherCombo.Keys.ScrambledEquals(sequence))
                    {
                        otherCombo.PressEvent += listener;

                        return;
                    }

                KeyCombo combo = new KeyCombo(sequence);

                combo.PressEvent += listener;
                keyCombos.Add(combo);
            }
        }

        /// <summary>
        /// Mirrors AddKeyPressListener. For a combo, it takes the listener off the first matching
        /// combo, then drops that combo if it has no listeners left and is not held down. Removing
        /// a listener that was never added changes nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveKeyPressListener(Action listener, Keyboard.Key key, params Keyboard.Key[] keys)
        {
            if (keys.Length == 0)
            {
                ref KeyState keyState = ref keyboardKeyStates[(int)key];

                keyState.PressEvent -= listener;
            }
            else
            {
                int sequenceLength = keys.Length + 1;
                Keyboard.Key[] sequence = new Keyboard.Key[sequenceLength];

                sequence[0] = key;

                for (int i = 0; i < keys.Length; ++i)
                    sequence[i + 1] = keys[i];

                foreach (KeyCombo otherCombo in keyCombos)
                    if (otherCombo.Keys.ScrambledEquals(sequence))
                    {
                        otherCombo.PressEvent -= listener;

                        ReleaseComboIfUnused(otherCombo);

                        break;
                    }
            }
        }

        /// <summary>
        /// Uses the same lookup as AddKeyPressListener but attaches to the release event. A combo
        /// created here can later gain press listeners too.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddKeyReleaseListener(Action listener, Keyboard.Key key, params Keyboard.Key[] keys)
        {
            if (keys.Length == 0)
            {
                ref KeyState keyState = ref keyboardKeyStates[(int)key];

                keyState.ReleaseEvent += listener;
            }
            else
            {
                int sequenceLength = keys.Length + 1;
                Keyboard.Key[] sequence = new Keyboard.Key[sequenceLength];

                sequence[0] = key;

                for (int i = 0; i < keys.Length; ++i)
                    sequence[i + 1] = keys[i];

                foreach (KeyCombo otherCombo in keyCombos)
                    if (otherCombo.Keys.ScrambledEquals(sequence))
                    {
                        otherCombo.ReleaseEvent += listener;

                        return;
                    }

                KeyCombo combo = new KeyCombo(sequence);

                combo.ReleaseEvent += listener;
                keyCombos.Add(combo);
            }
        }

        /// <summary>
        /// Mirrors AddKeyReleaseListener, with the same clean-up of an unused combo as
        /// RemoveKeyPressListener.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveKeyReleaseListener(Action listener, Keyboard.Key key, params Keyboard.Key[] keys)
        {
            if (keys.Length == 0)
            {
                ref KeyState keyState = ref keyboardKeyStates[(int)key];

                keyState.ReleaseEvent -= listener;
            }
            else
            {
                int sequenceLength = keys.Length + 1;
                Keyboard.Key[] sequence = new Keyboard.Key[sequenceLength];

                sequence[0] = key;

                for (int i = 0; i < keys.Length; ++i)
                    sequence[i + 1] = keys[i];

                foreach (KeyCombo otherCombo in keyCombos)
                    if (otherCombo.Keys.ScrambledEquals(sequence))
                    {
                        otherCombo.ReleaseEvent -= listener;

                        ReleaseComboIfUnused(otherCombo);

                        break;
                    }
            }
        }

        /// <summary>
        /// A combo that is still held is kept even when it has no listeners.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReleaseComboIfUnused(KeyCombo combo)
        {
            if (!combo.HasEvent && !combo.IsPressed)
            {
                keyCombos.Remove(combo);
            }
        }

        /// <summary>
        /// Per-key state stored by value in keyboardKeyStates. The event subscriptions live inside
        /// the struct, so they must be added through a ref to the array element.
        /// </summary>
        private struct KeyState
        {
            /// <summary>
            /// True from the event that pressed the key until the next ClearKeyTransitionalStates.
            /// </summary>
            public bool WasPressed;
            public bool WasReleased;
            public event Action PressEvent;
            public event Action ReleaseEvent;
            private bool _pressed;

            public bool IsPressed
            {
                get => _pressed;

                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    // An unchanged value raises no event, so repeated press events for a held key
                    // do not re-fire PressEvent.
                    if (_pressed == value)
                        return;

                    _pressed = value;

                    if (value)
                    {
                        if (PressEvent == null)
                            return;

                        PressEvent();
                    }
                    else
                    {
                        if (ReleaseEvent == null)
                            return;

                        ReleaseEvent();
                    }
                }
            }
        }

        /// <summary>
        /// Tracks which of its keys are down. The combo counts as pressed once all of them are down
        /// and is released as soon as any one of them goes up.
        /// </summary>
        private class KeyCombo
        {
            public readonly Keyboard.Key[] Keys;
            public bool IsPressed;
            public event Action PressEvent;
            public event Action ReleaseEvent;
            /// <summary>
            /// Parallel to Keys: slot i is true while Keys[i] is down.
            /// </summary>
            private readonly bool[] keyState;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public KeyCombo(Keyboard.Key[] keys)
            {
                keyState = new bool[keys.Length];
                Keys = keys;
            }

            public bool HasEvent
            {
                [MethodImpl(MethodImplOptions.NoInlining)] get => PressEvent != null || ReleaseEvent != null;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void OnKeyPress(Keyboard.Key key)
            {
                // Every slot matching the key is set, so a key listed twice is marked in both
                // places.
                for (int i = 0; i < Keys.Length; i++)
                    if (Keys[i] == key)
                        keyState[i] = true;

                // Fire callbacks
                if (!IsPressed && keyState.ForAll(b => b))
                {
                    // IsPressed blocks a second PressEvent until a release clears it. Example:
                    // with [A, B], pressing A does nothing and pressing B then fires once.
                    IsPressed = true;
                    if (PressEvent == null)
                        return;

                    PressEvent();
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void OnKeyRelease(Keyboard.Key key)
            {
                for (int i = 0; i < Keys.Length; i++)
                    if (Keys[i] == key)
                        keyState[i] = false;

                // Fire callbacks
                if (IsPressed && keyState.ForAny(b => !b))
                {
                    // Releasing any one key of a pressed combo ends it. Releasing a key of a combo
                    // that is not pressed only clears that key's slot.
                    IsPressed = false;
                    if (ReleaseEvent == null)
                        return;

                    ReleaseEvent();
                }
            }
        }

        /// <summary>
        /// Subscribes to the connect and disconnect events before Initialize, so a connect event
        /// raised during Initialize is not missed. The Contains check then skips any device that
        /// event already added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            base.OnStart();

            // The devices the input manager finds connected join now, the others when they
            // connect.
            InputManager.OnDeviceConnect += OnDeviceConnected;
            InputManager.OnDeviceDisconnect += OnDeviceDisconnected;
            InputManager.Initialize();
            foreach (IInputDevice device in InputManager.ConnectedDevices)
                if (!connectedDevices.Contains(device))
                    OnDeviceConnected(device);

            // With no keyboard this assigns null, which leaves no keyboard subscribed.
            keyboard = InputManager.Keyboard;
        }

        /// <summary>
        /// Raised for every press event, including a repeat for a held key, after the key's combos
        /// have been updated.
        /// </summary>
        public event Action<Keyboard.Key> KeyPressedEvent;

        public event Action<Keyboard.Key> KeyReleasedEvent;

        /// <summary>
        /// Write-only. The settings reach only the gamepads connected now, not gamepads that
        /// connect later.
        /// </summary>
        public GamepadSettings GamepadSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                foreach (var device in connectedDevices)
                    if (device is Gamepad)
                        ((Gamepad)device).Settings = value;
            }
        }

        /// <summary>
        /// Replaces loadedPresets with the presets listed in the YAML file at path. The
        /// !Dictionary, !KeyboardKeyBinding and !GamepadInputBinding tags map to config
        /// dictionaries of the matching binding info.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(string path)
        {
            loadedPresets.Clear();

            List<GameInputPreset> loadedInputPresets = new List<GameInputPreset>();

            IDeserializer deserializer = new DeserializerBuilder()
                .WithTagMapping("!Dictionary", typeof(JsonConfigDictionary<GameInputPreset.BindingInfo>))
                .WithTagMapping("!KeyboardKeyBinding",
                    typeof(JsonConfigDictionary<GameInputPreset.KeyboardBindingInfo>))
                .WithTagMapping("!GamepadInputBinding",
                    typeof(JsonConfigDictionary<GameInputPreset.GamepadBindingInfo>))
                .Build();
            // StaticLoad replaces the list; a document that deserializes to null yields an empty
            // list.
            deserializer.StaticLoad<GameInputPreset>(path, ref loadedInputPresets);

            loadedInputPresets.ForEach(preset => loadedPresets.Add(preset.name, preset));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
            // Follows whichever keyboard the InputManager currently exposes. The setter does nothing
            // if it is unchanged.
            if (InputManager.Keyboard != null)
                keyboard = InputManager.Keyboard;

            // Clears the flags set by key events since the last update, before this frame's
            // devices are dispatched.
            ClearKeyTransitionalStates();

            // The devices hand the frame's changes to the bound inputs, which commit them in their
            // commit order.
            DispatchInputs(World.DeltaTime);
            // Distinct is needed because one input is registered once per compatible device.
            // Inputs that are not GameInputComponent sort with order 0, and ties keep their
            // registration order because OrderBy is stable.
            foreach (IBindableInput input in registeredInputs.Select(r => r.BindableInput).Distinct().OrderBy(i => (i as GameInputComponent)?.InputCommitOrder ?? 0))
            {
                input.Commit();
                input.Reset();
            }
        }

        /// <summary>
        /// Detaches the keyboard and the InputManager events; the registrations in registeredInputs
        /// stay as they are.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
            keyboard = null;
            InputManager.OnDeviceConnect -= OnDeviceConnected;
            InputManager.OnDeviceDisconnect -= OnDeviceDisconnected;

            base.OnStop();
        }

        /// <summary>
        /// Pairs an input with the preset it was bound through. Bind wires that preset's bindings
        /// on one device to the input.
        /// </summary>
        private class RegisteredInput
        {
            public readonly IBindableInput BindableInput;
            public readonly GameInputPreset Preset;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public RegisteredInput(IBindableInput bindableInput, GameInputPreset preset)
            {
                BindableInput = bindableInput;
                Preset = preset;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Bind(IInputDevice device)
            {
                // The non-public instance OnInput property declared on the IBindableInput type;
                // the binding callback sets it by reflection.
                PropertyInfo onInputPropertyInfo =
                    typeof(IBindableInput).GetProperty("OnInput", BindingFlags.NonPublic | BindingFlags.Instance);

                // Binds W to the input's name, and binds UP only when the W binding reports
                // failure.
                bool ret = Preset.BindKeyboardKey(device, BindableInput.Name, Keyboard.Key.KB_W);

                if (ret == false)
                    Preset.BindKeyboardKey(device, BindableInput.Name, Keyboard.Key.KB_UP);

                // The callback ignores data and writes only the value into OnInput.
                InputVar.InputEvent callback = (value, data) => onInputPropertyInfo.SetValue(BindableInput, value);
                Preset.RegisterBindingCallback(BindableInput.Name, callback);

                // Each binding of the preset feeds the input's action of its name.
                Preset.BindDevice(device, BindableInput);
            }

            /// <summary>
            /// Disables the callback and clears the binding for this input's name, then calls
            /// UnbindAll on the preset.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Unbind()
            {
                Preset.DisableBindingCallback(BindableInput.Name);
                Preset.ClearBinding(BindableInput.Name);
                Preset.UnbindAll();
            }
        }

        /// <summary>
        /// Makes a separate registration for each compatible connected device. With no compatible
        /// device, nothing is recorded, so BindAll will not bind this input when a device connects
        /// later.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BindGameInput(IBindableInput gameInput, GameInputPreset preset)
        {
            foreach (var device in connectedDevices)
                if (preset.IsDeviceCompatible(device))
                {
                    RegisteredInput registeredInput = new RegisteredInput(gameInput, preset);

                    registeredInput.Bind(device);
                    registeredInputs.Add(registeredInput);
                }
        }

        /// <summary>
        /// Unbinds and removes every registration of this input, matched by reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnbindGameInput(IBindableInput gameInput)
        {
            registeredInputs.RemoveAll(e =>
            {
                if (e.BindableInput != gameInput)
                    return false;

                e.Unbind();
                return true;
            });
        }

        /// <summary>
        /// Each registration is bound to every compatible connected device, not only to the device
        /// it was created for.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BindAll()
        {
            foreach (var device in connectedDevices)
                foreach (var registeredInput in registeredInputs)
                    if (registeredInput.Preset.IsDeviceCompatible(device))
                        registeredInput.Bind(device);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnbindAll()
        {
            registeredInputs.ForEach(input => input.Unbind());
        }

        /// <summary>
        /// Polls the gamepads, asks each tracked device whether it is still connected, and drops
        /// those that are not. After any loss it rebinds all registrations, then each remaining
        /// device dispatches with dt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DispatchInputs(Time dt)
        {
            bool needToRebind = false;
            bool isAnyDeviceDisconnected = false;

            // The platform's devices are polled once a frame before their changes are read.
            InputManager.UpdateGamepadState();

            // Check if device still connected
            connectedDevices.ForEach(device =>
            {
                device.CheckDeviceConnected();
                // In this loop needToRebind and isAnyDeviceDisconnected are always set together;
                // each becomes true if any device is disconnected.
                needToRebind = !device.IsConnected || needToRebind;
                isAnyDeviceDisconnected = !device.IsConnected || isAnyDeviceDisconnected;
            });

            if (isAnyDeviceDisconnected)
            {
                connectedDevices.RemoveAll(device => !device.IsConnected);

                // If a keyboard remains, it becomes the subscribed keyboard; if none remains, the
                // previous one stays subscribed.
                foreach (var device in connectedDevices)
                    if (device is Keyboard)
                    {
                        keyboard = (Keyboard)device;

                        break;
                    }
            }

            if (needToRebind)
            {
                // Unbind runs before Bind so that registrations are not bound twice to devices
                // that are still present.
                UnbindAll();
                BindAll();
            }

            foreach (IInputDevice device in connectedDevices)
                device.Dispatch(dt);
        }

        /// <summary>
        /// A keyboard device also becomes the subscribed keyboard. After the device is added, every
        /// registration is unbound and then bound again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDeviceConnected(IInputDevice device)
        {
            if (device is Keyboard)
                keyboard = (Keyboard)device;

            connectedDevices.Add(device);

            UnbindAll();
            BindAll();
        }

        /// <summary>
        /// Only marks the device. DispatchInputs removes devices whose IsConnected is still false
        /// after CheckDeviceConnected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDeviceDisconnected(IInputDevice device)
        {
            device.IsConnected = false;
        }

        /// <summary>
        /// Routes the device's own connect and disconnect events to the same handlers as the
        /// InputManager's; it does not put the device in connectedDevices itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddDevice(IInputDevice device)
        {
            device.DeviceConnectedEvent += OnDeviceConnected;
            device.DeviceDisconnectedEvent += OnDeviceDisconnected;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveDevice(IInputDevice device)
        {
            device.DeviceConnectedEvent -= OnDeviceConnected;
            device.DeviceDisconnectedEvent -= OnDeviceDisconnected;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }

    /// <summary>
    /// Loads a YAML file of the data paths (or a path of its own) holding a list of items.
    /// </summary>
    internal static class DeserializerExtensions
    {
        /// <summary>
        /// Uses the file that GameApplication.FindDataFile returns, or path as given when it finds
        /// nothing. items is replaced either way.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StaticLoad<T>(this IDeserializer deserializer, string path, ref List<T> items)
        {
            string file = GameApplication.FindDataFile(path) ?? path;
            using (StreamReader reader = new StreamReader(file))
            {
                items = deserializer.Deserialize<List<T>>(reader) ?? new List<T>();
            }
        }
    }
}
