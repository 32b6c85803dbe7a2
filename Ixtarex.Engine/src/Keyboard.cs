/*
 * Wraps a native keyboard object and turns its key reports into per-frame input events. The native
 * side is created with a static callback that forwards each report to the most recently
 * constructed Keyboard, which records the key's state and queues the change only when the state
 * actually flips. Once per frame Dispatch drains that queue, collapses repeats and, for each
 * change, raises InputReceived, the key's notifier with 1 or 0, and KeyChangedEvent. Binding
 * attaches one listener per key through the notifiers and passes the sum of its keys' values to a
 * single action. Dispose raises Disposing before the native handle is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
#region Ixtarex
using Ixtarex.Engine;
using Ixtarex.Templates;
#endregion

namespace Ixtarex.Engine
{
  using Ixtarex.Engine.Input;

  public class Keyboard : IInputDevice, IDisposable, INativeReference
  {
    /// <summary>
    /// Key values are below this.
    /// </summary>
    public const int KEY_NUM = 256;

    /// <summary>
    /// Held state per key, indexed by the key's integer value; every Key member falls below
    /// KEY_NUM, so any enum value is a valid index.
    /// </summary>
    private readonly bool[] keyIsDown;

    /// <summary>
    /// One notifier per key, created lazily by AddListener and consulted by Dispatch.
    /// </summary>
    private readonly Dictionary<Key, KeyChangeNotifier> notifiers;

    /// <summary>
    /// Filled by OnKeyChanged from the native callback and drained by Dispatch.
    /// </summary>
    private readonly Queue<KeyChange> keyChangeQueue;

    /// <summary>
    /// Scratch queue that Dispatch clears and refills each call rather than allocating a new one.
    /// </summary>
    private readonly Queue<KeyChange> uniqueChangeQueue;

    /// <summary>
    /// Keeping the delegate passed to native code in a static field keeps it reachable, so the
    /// garbage collector cannot collect it while native code still holds its function pointer.
    /// </summary>
    private static OnKeyChangedFunction OnKeyStateChangedCallbackDelegate = OnKeyChangedCallback;

    /// <summary>
    /// The static callback forwards to this instance, so only the newest Keyboard receives native
    /// key changes.
    /// </summary>
    private static Keyboard instance;

    [TemplateIgnore(true)]
    private nint self;

    protected event Action Disposing;

    /// <summary>
    /// When false, CloseHandle forgets the handle without calling Keyboard_Destruct; InitSelf
    /// defaults it to true.
    /// </summary>
    private bool autoDestroy;

    /// <summary>
    /// Makes Dispose2 raise Disposing at most once.
    /// </summary>
    private bool disposed;

    /// <summary>
    /// Key values arrive from native code as raw integers and index keyIsDown, so reordering
    /// members changes which key each report maps to. KB_W and KB_UP share values with W and Up, so
    /// they share their state slot and notifier.
    /// </summary>
    public enum Key
    {
      Number0,
      Number1,
      Number2,
      Number3,
      Number4,
      Number5,
      Number6,
      Number7,
      Number8,
      Number9,
      A,
      B,
      C,
      D,
      E,
      F,
      G,
      H,
      I,
      J,
      K,
      L,
      M,
      N,
      O,
      P,
      Q,
      R,
      S,
      T,
      U,
      V,
      W,
      X,
      Y,
      Z,
      Up,
      Right,
      Down,
      Left,
      F1,
      F2,
      F3,
      F4,
      F5,
      F6,
      F7,
      F8,
      F9,
      F10,
      F11,
      F12,
      Esc,
      Tab,
      Back,
      Return,
      Numpad0,
      Numpad1,
      Numpad2,
      Numpad3,
      Numpad4,
      Numpad5,
      Numpad6,
      Numpad7,
      Numpad8,
      Numpad9,
      NumpadPlus,
      NumpadMinus,
      NumpadDiv,
      NumpadMult,
      NumpadEnter,
      NumpadPeriod,
      Pause,
      Space,
      Plus,
      Minus,
      Period,
      Slash,
      Hash,
      Equal,
      Quote,
      BackQuote,
      Semicolon,
      LeftBracket,
      RightBracket,
      BackSlash,
      Comma,
      Insert,
      Delete,
      Home,
      End,
      PageUp,
      PageDown,
      LeftControl,
      RightControl,
      LeftAlt,
      RightAlt,
      LeftWindows,
      RightWindows,
      LeftShift,
      RightShift,
      CapsLock,
      NumLock,
      KB_W = W,
      KB_UP = Up
    }

    public event Action<Key, bool> KeyChangedEvent;

    public event EventHandler InputReceived;

    /// <summary>
    /// Default struct equality compares Key and IsDown, which is what Queue.Contains in Dispatch
    /// relies on.
    /// </summary>
    private struct KeyChange
    {
      public readonly Key Key;

      public readonly bool IsDown;

      public KeyChange(Key key, bool isDown)
      {
        this.Key = key;
        this.IsDown = isDown;
      }
    }

    private class KeyChangeNotifier
    {
      public event Action<float> OnChanged;

      public void NotifyChange(float newValue)
      {
        if (this.OnChanged == null)
        {
          return;
        }

        this.OnChanged(newValue);
      }
    }

    /// <summary>
    /// A binding representation for usage by world actions and etc.
    /// </summary>
    public class Binding : IInputSourceBinding
    {
      /// <summary>
      /// Keys that make up the binding.
      /// </summary>
      public readonly Key[] Keys;

      /// <summary>
      /// At most one record per keyboard; each record holds the listener added for each entry of
      /// Keys.
      /// </summary>
      private readonly List<BindingRecord> bindingRecords;

      /// <summary>
      /// The first key is stored first and the rest keep their order, e.g. Binding(W, Up) gives
      /// Keys = [W, Up].
      /// </summary>
      public Binding(Key key, params Key[] keys)
      {
        this.Keys = new Key[1 + keys.Length];
        this.Keys[0] = key;
        for (int i = 0; i < keys.Length; i++)
        {
          this.Keys[i + 1] = keys[i];
        }

        this.bindingRecords = new List<BindingRecord>();
      }

      private class BindingRecord
      {
        public Action<float>[] ActionListeners;

        public Keyboard Keyboard;
      }

      /// <summary>
      /// Bind an action to be fired from a device.
      /// </summary>
      public void Bind(IInputDevice device, Action<float> action)
      {
        this.Bind(device, 0, action);
      }

      /// <summary>
      /// Bind an action to be fired from a device.
      /// Action will fire when any of the keys in Keys array are pressed.
      /// </summary>
      /// <param name="device">The device to which this action should bind</param>
      /// <param name="input">The index of the action from the Keys array.</param>
      /// <param name="action">An action that receives input events</param>
      public void Bind(IInputDevice device, int input, Action<float> action)
      {
        var keyboard = device as Keyboard;
        if (keyboard == null)
        {
          return;
        }

        // If this keyboard already has a record, nothing is added, so a later action for the same
        // keyboard is not attached.
        var boundEntry = this.bindingRecords.Find(_ => _.Keyboard == keyboard);
        if (boundEntry == null)
        {
          // Slot i holds the last value reported for Keys[i] and the action gets their sum: with
          // Keys = [W, Up], pressing both gives 2, then releasing W gives 1.
          float[] values = new float[this.Keys.Length];
          Action<int, float> combinedAction = (index, val) =>
          {
            values[index] = val;
            float aggregatedVal = 0f;
            for (var j = 0; j < values.Length; ++j)
            {
              aggregatedVal += values[j];
            }

            action(aggregatedVal);
          };

          boundEntry = new BindingRecord();
          boundEntry.ActionListeners = new Action<float>[this.Keys.Length];
          for (var i = 0; i < this.Keys.Length; ++i)
          {
            // The for-loop variable is shared by every closure, so each listener needs its own
            // copy; otherwise every listener would write slot Keys.Length.
            var index = i;
            Action<float> actionListener = (val) => combinedAction(index, val);

            keyboard.AddListener(this.Keys[i], actionListener);
            boundEntry.ActionListeners[i] = actionListener;
          }

          boundEntry.Keyboard = keyboard;
          this.bindingRecords.Add(boundEntry);
        }
      }

      /// <summary>
      /// Unbind a specific action from a device.
      /// </summary>
      public void Unbind(IInputDevice device, int input, Action<float> action)
      {
        var keyboard = device as Keyboard;
        if (keyboard == null)
        {
          return;
        }

        for (var i = 0; i < this.bindingRecords.Count; ++i)
        {
          var boundEntry = this.bindingRecords[i];
          if (boundEntry.Keyboard != keyboard)
          {
            continue;
          }

          // An input outside Keys throws; removing a slot that is already null leaves the notifier
          // unchanged.
          keyboard.RemoveListener(this.Keys[input], boundEntry.ActionListeners[input]);
          boundEntry.ActionListeners[input] = null;

          for (var j = 0; j < boundEntry.ActionListeners.Length; ++j)
          {
            if (boundEntry.ActionListeners[j] != null)
            {
              return;
            }
          }

          // The record is dropped only once every key's listener has been removed.
          this.bindingRecords.RemoveAt(i);
          return;
        }
      }

      /// <summary>
      /// Unbind all actions from the device.
      /// </summary>
      public void Unbind(IInputDevice device, Action<float> action)
      {
        var keyboard = device as Keyboard;
        if (keyboard == null)
        {
          return;
        }

        for (var i = 0; i < this.bindingRecords.Count; ++i)
        {
          var boundEntry = this.bindingRecords[i];
          if (boundEntry.Keyboard != keyboard)
          {
            continue;
          }

          this.bindingRecords.RemoveAt(i);
          --i;

          for (var j = 0; j < this.Keys.Length; ++j)
          {
            keyboard.RemoveListener(this.Keys[j], boundEntry.ActionListeners[j]);
            boundEntry.ActionListeners[j] = null;
          }

          return;
        }
      }

      /// <summary>
      /// Unbind all actions from all devices.
      /// </summary>
      public void UnbindAll()
      {
        // Returns early when no record has a keyboard.
        var boundEntry = this.bindingRecords.Find(_ => _.Keyboard != null);
        if (boundEntry == null)
        {
          return;
        }

        // Walking backwards keeps indexes valid while RemoveAt shifts later records down.
        for (var i = this.bindingRecords.Count - 1; i >= 0; --i)
        {
          boundEntry = this.bindingRecords[i];
          if (boundEntry.Keyboard != null)
          {
            this.bindingRecords.RemoveAt(i);

            for (var j = 0; j < this.Keys.Length; ++j)
            {
              boundEntry.Keyboard.RemoveListener(this.Keys[j], boundEntry.ActionListeners[j]);
              boundEntry.ActionListeners[j] = null;
            }
          }
        }
      }
    }

    /// <summary>
    /// The instance field is assigned last, so native callbacks arriving during construction still
    /// reach any earlier Keyboard, and are otherwise dropped, rather than reaching this half-built
    /// object.
    /// </summary>
    public Keyboard()
    {
      this.InitSelf(Keyboard_Construct(Keyboard.OnKeyStateChangedCallbackDelegate));
      this.keyIsDown = new bool[256];
      this.notifiers = new Dictionary<Key, KeyChangeNotifier>();
      this.keyChangeQueue = new Queue<KeyChange>();
      this.uniqueChangeQueue = new Queue<KeyChange>();
      Keyboard.instance = this;
    }

    public void Dispatch(Time dt)
    {
      // Changes are compared by key and state together, so repeats within one frame collapse while
      // first-seen order is kept. A change that matches the key's current state is always kept,
      // so the last change delivered for a key is its held state.
      this.uniqueChangeQueue.Clear();
      while (this.keyChangeQueue.Count > 0)
      {
        KeyChange change = this.keyChangeQueue.Dequeue();
        // Example: with A queued as down, up, down and A currently down, the first down is kept as
        // new, up is kept as new, and the second down is kept because it matches the held state.
        if (this.uniqueChangeQueue.Contains(change) == false || change.IsDown == this.keyIsDown[(int)change.Key])
        {
          this.uniqueChangeQueue.Enqueue(change);
        }
      }

      // For each change, InputReceived fires first, then the key's notifier with 1 or 0, then
      // KeyChangedEvent.
      while (this.uniqueChangeQueue.Count > 0)
      {
        var change = this.uniqueChangeQueue.Dequeue();
        {
          // Copying the delegate to a local keeps the null check and the call on the same value.
          var eventHandler = this.InputReceived;
          if (eventHandler != null)
          {
            eventHandler(this, EventArgs.Empty);
          }
        }

        KeyChangeNotifier notifier;
        if (this.notifiers.TryGetValue(change.Key, out notifier))
        {
          notifier.NotifyChange(change.IsDown ? 1 : 0);
        }

        var handler = this.KeyChangedEvent;
        if (handler != null)
        {
          handler(change.Key, change.IsDown);
        }
      }
    }

    /// <summary>
    /// Repeated reports of the same state are dropped here, so the queue holds only transitions;
    /// keyIsDown is updated at once and so reflects the native state before Dispatch delivers it.
    /// </summary>
    private void OnKeyChanged(Key key, bool isDown)
    {
      if (this.keyIsDown[(int)key] != isDown)
      {
        this.keyChangeQueue.Enqueue(new KeyChange(key, isDown));
        this.keyIsDown[(int)key] = isDown;
      }
    }

    private void AddListener(Key key, Action<float> onChanged)
    {
      KeyChangeNotifier notifier;
      if (!this.notifiers.TryGetValue(key, out notifier))
      {
        notifier = new KeyChangeNotifier();
        this.notifiers.Add(key, notifier);
      }

      notifier.OnChanged += onChanged;
    }

    /// <summary>
    /// Removes the whole notifier, dropping every listener for that key.
    /// </summary>
    private void RemoveListener(Key key)
    {
      KeyChangeNotifier notifier;
      if (this.notifiers.TryGetValue(key, out notifier))
      {
        this.notifiers.Remove(key);
      }
    }

    /// <summary>
    /// Unsubscribes one listener and leaves the notifier in the dictionary even when it has no
    /// listeners left.
    /// </summary>
    private void RemoveListener(Key key, Action<float> onChanged)
    {
      KeyChangeNotifier notifier;
      if (this.notifiers.TryGetValue(key, out notifier))
      {
        notifier.OnChanged -= onChanged;
      }
    }

    /// <summary>
    /// Native code calls this static method; it drops the change when no Keyboard has been
    /// constructed.
    /// </summary>
    [MonoTouch.MonoPInvokeCallback(typeof(Keyboard.OnKeyChangedFunction))]
    private static void OnKeyChangedCallback(Key key, bool isDown)
    {
      if (Keyboard.instance != null)
      {
        Keyboard.instance.OnKeyChanged(key, isDown);
      }
    }

    /// <summary>
    /// "__Internal" resolves these entry points from native code linked into the process itself.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "Keyboard_Destruct", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void Keyboard_Destruct(nint self);

    [DllImport("__Internal", EntryPoint = "Keyboard_Construct", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern nint Keyboard_Construct(OnKeyChangedFunction callback);

    [DllImport("__Internal", EntryPoint = "Keyboard_GetIsConnected", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool Keyboard_GetIsConnected(nint self);

    [TemplateIgnore(true)]
    nint INativeReference.Self
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.self;
      }
    }

    /// <summary>
    /// Queries the native object on every read.
    /// </summary>
    public bool IsConnected
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return Keyboard_GetIsConnected(this.self);
      }
    }

    DeviceConnection IInputDevice.Connection { get; } = new DeviceConnection();

    /// <summary>
    /// Reads and writes the state stored in Connection, which is separate from the native query
    /// above; CheckDeviceConnected passes the native value to Connection.Check.
    /// </summary>
    bool IInputDevice.IsConnected
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return ((IInputDevice)this).Connection.IsConnected;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        ((IInputDevice)this).Connection.IsConnected = value;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CheckDeviceConnected()
    {
      ((IInputDevice)this).Connection.Check(this, IsConnected);
    }

    protected void InitSelf(nint _self, bool autoDestroy = true)
    {
      this.self = _self;
      this.autoDestroy = autoDestroy;
    }

    /// <summary>
    /// Zeroing self makes a second call a no-op, so the native object is destroyed at most once.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void CloseHandle()
    {
      if (this.self != nint.Zero)
      {
        if (this.autoDestroy && this.self != nint.Zero)
        {
          Keyboard_Destruct(this.self);
        }

        this.self = nint.Zero;
      }
    }

    void IDisposable.Dispose()
    {
      this.Dispose();
    }

    /// <summary>
    /// Disposing is raised while the native handle is still valid, and only then is the handle
    /// closed.
    /// </summary>
    public void Dispose()
    {
      this.Dispose2(true);
      this.CloseHandle();
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose2(bool disposing)
    {
      if (disposing && !this.disposed)
      {
        this.disposed = true;
        {
          var disposing2 = this.Disposing;
          if (disposing2 != null)
          {
            disposing2();
          }
        }
      }
    }

    /// <summary>
    /// The bool crosses the native boundary as a single byte.
    /// </summary>
    public delegate void OnKeyChangedFunction(Key key, [MarshalAs(UnmanagedType.U1)]bool isDown);

    /// <summary>
    /// Creates a native object with the given callback and stores its handle with autoDestroy set
    /// to true.
    /// </summary>
    protected virtual void ConstructNative(OnKeyChangedFunction callback)
    {
      this.InitSelf(Keyboard_Construct(callback));
    }
  }
}
