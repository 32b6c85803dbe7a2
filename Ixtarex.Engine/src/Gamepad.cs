/*
 * Polls a single gamepad each dispatch, compares every raw button and both sticks with the state
 * kept from the previous dispatch, and passes only the changes through a mapper that turns raw
 * button indices and stick numbers into named InputSource values. Each mapped change raises
 * InputReceived and then the private InputChanged event. The nested Binding subscribes to
 * InputChanged so that an action receives the sum of the current values of its bound inputs.
 * Binding.Bind must be called with the Gamepad before any value flows, and UnbindAll detaches
 * every listener it added. GamepadSettings stores tuning values through write-only properties.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.Input;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Each stick has its own dead zone, maximum raw value, response curve and X and Y invert
	/// flags, and each is set independently of the other stick.
	/// </summary>
	public class GamepadSettings
	{
		public float Sensitivity
		{
			set
			{
				m_sensitivity = value;
			}
		}

		public float LeftStickDeadZone
		{
			set
			{
				m_leftStickDeadZone = value;
			}
		}

		public float LeftStickMaxRawValue
		{
			set
			{
				m_leftStickMaxRawValue = value;
			}
		}

		public Curve LeftStickResponse
		{
			set
			{
				m_leftStickResponse = value;
			}
		}

		public bool LeftStickInvertX
		{
			set
			{
				m_leftStickInvertX = value;
			}
		}

		public bool LeftStickInvertY
		{
			set
			{
				m_leftStickInvertY = value;
			}
		}

		public float RightStickDeadZone
		{
			set
			{
				m_rightStickDeadZone = value;
			}
		}

		public float RightStickMaxRawValue
		{
			set
			{
				m_rightStickMaxRawValue = value;
			}
		}

		public Curve RightStickResponse
		{
			set
			{
				m_rightStickResponse = value;
			}
		}

		public bool RightStickInvertX
		{
			set
			{
				m_rightStickInvertX = value;
			}
		}

		public bool RightStickInvertY
		{
			set
			{
				m_rightStickInvertY = value;
			}
		}


		private float m_sensitivity;

		private float m_leftStickDeadZone;
		private float m_leftStickMaxRawValue;
		private Curve m_leftStickResponse;
		private bool m_leftStickInvertX;
		private bool m_leftStickInvertY;

		private float m_rightStickDeadZone;
		private float m_rightStickMaxRawValue;
		private Curve m_rightStickResponse;
		private bool m_rightStickInvertX;
		private bool m_rightStickInvertY;
	}


	/// <summary>
	/// The gamepad: its buttons and sticks, read from the device each dispatch, reach the actions
	/// bound to them as the inputs the gamepad's mapper names.
	/// </summary>
	public class Gamepad : IInputDevice
	{
		/// <summary>
		/// An input of the gamepad. The mappers' tables leave a raw button without input as null.
		/// </summary>
		public sealed class InputSource
		{
			/// <summary>
			/// Static field initializers run in textual order, and each constructor below adds
			/// itself to this list. This declaration must therefore stay above the instances, or
			/// the list would still be null when the first constructor runs and type initialization
			/// would throw.
			/// </summary>
			private static readonly List<InputSource> all = new List<InputSource>();

			public static readonly InputSource ButtonStart = new InputSource("ButtonStart");
			public static readonly InputSource ButtonBack = new InputSource("ButtonBack");
			public static readonly InputSource ButtonA = new InputSource("ButtonA");
			public static readonly InputSource ButtonB = new InputSource("ButtonB");
			public static readonly InputSource ButtonX = new InputSource("ButtonX");
			public static readonly InputSource ButtonY = new InputSource("ButtonY");
			public static readonly InputSource ButtonLB = new InputSource("ButtonLB");
			public static readonly InputSource ButtonRB = new InputSource("ButtonRB");
			public static readonly InputSource ButtonLeft = new InputSource("ButtonLeft");
			public static readonly InputSource ButtonRight = new InputSource("ButtonRight");
			public static readonly InputSource ButtonUp = new InputSource("ButtonUp");
			public static readonly InputSource ButtonDown = new InputSource("ButtonDown");
			public static readonly InputSource LeftStickX = new InputSource("LeftStickX");
			public static readonly InputSource LeftStickY = new InputSource("LeftStickY");
			public static readonly InputSource RightStickX = new InputSource("RightStickX");
			public static readonly InputSource RightStickY = new InputSource("RightStickY");

			/// <summary>
			/// This is the exact text Parse matches, and it is also what ToString returns.
			/// </summary>
			public readonly string Name;

			private InputSource(string name)
			{
				Name = name;
				all.Add(this);
			}

			/// <summary>
			/// The input of that name (as a presets file gives it).
			/// </summary>
			public static InputSource Parse(string name)
			{
				// This is a linear, case-sensitive search over the 16 registered inputs, so a name
				// such as "buttona" finds nothing and reaches the exception.
				InputSource source = all.Find(s => s.Name == name);
				if (source == null)
				{
					throw new ArgumentException("No gamepad input " + name, nameof(name));
				}
				return source;
			}

			public override string ToString()
			{
				return Name;
			}
		}

		/// <summary>
		/// Binds actions to inputs of the gamepad: the action gets the sum of their values.
		/// </summary>
		public class Binding : IInputSourceBinding
		{
			public readonly InputSource[] InputSources;

			/// <summary>
			/// Holds one entry per Bind call, pairing the gamepad with the handler added to it, so
			/// UnbindAll can remove exactly that handler.
			/// </summary>
			private readonly List<KeyValuePair<Gamepad, Action<InputSource, float>>> listeners = new List<KeyValuePair<Gamepad, Action<InputSource, float>>>();

			public Binding(params InputSource[] inputSources)
			{
				InputSources = inputSources;
			}

			public void Bind(IInputDevice device, Action<float> action)
			{
				// Devices other than a Gamepad are ignored silently, so the same binding can be
				// handed every device.
				Gamepad gamepad = device as Gamepad;
				if (gamepad == null)
				{
					return;
				}
				// Holds the latest value of each bound input. The listener captures this array, so
				// each Bind call keeps its own separate sums.
				float[] values = new float[InputSources.Length];
				Action<InputSource, float> listener = (input, value) =>
				{
					// The listener hears every input of the gamepad and drops the ones that are
					// not in this binding. If the same input appears twice in InputSources, only
					// its first slot is updated.
					int index = Array.IndexOf(InputSources, input);
					if (index < 0)
					{
						return;
					}
					values[index] = value;
					// Example with ButtonA and ButtonB bound: pressing A sends 1, pressing B as
					// well sends 2, and releasing A sends 1 again. For a stick axis, the signed
					// axis value enters the sum.
					float sum = 0f;
					foreach (float v in values)
					{
						sum += v;
					}
					action(sum);
				};
				// InputChanged is private to Gamepad, but this nested class can still subscribe to
				// it.
				gamepad.InputChanged += listener;
				listeners.Add(new KeyValuePair<Gamepad, Action<InputSource, float>>(gamepad, listener));
			}

			public void UnbindAll()
			{
				foreach (KeyValuePair<Gamepad, Action<InputSource, float>> listener in listeners)
				{
					// Removes the exact delegate that Bind added. The list is cleared afterwards,
					// so a second call does nothing.
					listener.Key.InputChanged -= listener.Value;
				}
				listeners.Clear();
			}
		}

		/// <summary>
		/// The raw buttons the mappers know.
		/// </summary>
		private const int ButtonCount = 15;

		/// <summary>
		/// Set once in the constructor to the Xbox layout. Any raw index beyond its table is
		/// dropped by the mapper's own bounds check.
		/// </summary>
		private readonly IGamepadMapper mapper;
		/// <summary>
		/// Holds the last seen state of each raw button and starts all false, so the first Dispatch
		/// reports only buttons that are already held.
		/// </summary>
		private readonly bool[] buttonIsDown = new bool[ButtonCount];
		/// <summary>
		/// Both sticks start at the default vector, so a stick that stays at that value produces no
		/// report until it moves.
		/// </summary>
		private Vector2 leftStick;
		private Vector2 rightStick;

		private event Action<InputSource, float> InputChanged;

		public event EventHandler InputReceived;

		public GamepadSettings Settings { get; set; }

		public Gamepad(GamepadSettings settings)
		{
			Settings = settings;
			mapper = new XboxMapper();
		}

		public bool IsConnected
		{
			get
			{
				// Always queries gamepad slot 0, so only the first connected pad is read.
				return InputManager.IsGamepadConnected(0);
			}
		}

		DeviceConnection IInputDevice.Connection { get; } = new DeviceConnection();
		bool IInputDevice.IsConnected { get { return ((IInputDevice)this).Connection.IsConnected; } set { ((IInputDevice)this).Connection.IsConnected = value; } }
		public void CheckDeviceConnected() { ((IInputDevice)this).Connection.Check(this, IsConnected); }

		/// <summary>
		/// Reads the buttons and sticks of the device; each change goes to the bound actions.
		/// </summary>
		public void Dispatch(Time dt)
		{
			for (int button = 0; button < ButtonCount; button++)
			{
				// Only a transition is reported. A button held over many dispatches produces one 1
				// when pressed and one 0 when released.
				bool down = GamepadEvents.IsButtonDown(button);
				if (down != buttonIsDown[button])
				{
					buttonIsDown[button] = down;
					mapper.OnButtonChanged(button, down, OnInputChanged);
				}
			}
			// Each stick is compared as a whole vector. When either axis moves, the mapper reports
			// both axes, X first.
			Vector2 left = GamepadEvents.LeftStickValues;
			if (left != leftStick)
			{
				leftStick = left;
				mapper.OnStickChanged(0, left, OnInputChanged);
			}
			Vector2 right = GamepadEvents.RightStickValues;
			if (right != rightStick)
			{
				rightStick = right;
				mapper.OnStickChanged(1, right, OnInputChanged);
			}
		}

		private void OnInputChanged(InputSource input, float value)
		{
			// InputReceived fires once per mapped input, so one stick change raises it twice. It
			// always fires before the bindings see the value.
			InputReceived?.Invoke(this, EventArgs.Empty);
			InputChanged?.Invoke(input, value);
		}
	}

	/// <summary>
	/// Turns the raw buttons and sticks of a kind of gamepad into the gamepad's inputs.
	/// </summary>
	interface IGamepadMapper
	{
		/// <summary>
		/// The button argument is the raw index from the polling loop, and pressed is forwarded as
		/// 1 or 0.
		/// </summary>
		void OnButtonChanged(int button, bool pressed, Action<Gamepad.InputSource, float> onInputChanged);

		/// <summary>
		/// Stick 0 is the left stick and 1 is the right, as Gamepad.Dispatch passes them.
		/// </summary>
		void OnStickChanged(int stick, Vector2 value, Action<Gamepad.InputSource, float> onInputChanged);
	}


	class XboxMapper : IGamepadMapper
	{
		/// <summary>
		/// The table is indexed by raw button number. A null slot marks a raw button with no input,
		/// here indices 2, 9 and 10.
		/// </summary>
		private readonly Gamepad.InputSource[] buttonMapping =
		{
			Gamepad.InputSource.ButtonStart,
			Gamepad.InputSource.ButtonBack,
			null,
			Gamepad.InputSource.ButtonA,
			Gamepad.InputSource.ButtonB,
			Gamepad.InputSource.ButtonX,
			Gamepad.InputSource.ButtonY,
			Gamepad.InputSource.ButtonLB,
			Gamepad.InputSource.ButtonRB,
			null, null,
			Gamepad.InputSource.ButtonLeft,
			Gamepad.InputSource.ButtonRight,
			Gamepad.InputSource.ButtonUp,
			Gamepad.InputSource.ButtonDown,
		};

		public void OnButtonChanged(int button, bool pressed, Action<Gamepad.InputSource, float> onInputChanged)
		{
			// Indices past the end of the table are dropped instead of throwing.
			if (button < buttonMapping.Length)
			{
				Gamepad.InputSource input = buttonMapping[button];
				if (null != input)
				{
					onInputChanged(input, pressed ? 1.0f : 0.0f);
				}
			}
		}

		public void OnStickChanged(int stick, Vector2 value, Action<Gamepad.InputSource, float> onInputChanged)
		{
			if (0 == stick)
			{
				// X is sent before Y, so for one call a listener sees the new X while Y still
				// holds its previous value.
				onInputChanged(Gamepad.InputSource.LeftStickX, value.X);
				onInputChanged(Gamepad.InputSource.LeftStickY, value.Y);
			}
			else if (1 == stick)
			{
				onInputChanged(Gamepad.InputSource.RightStickX, value.X);
				onInputChanged(Gamepad.InputSource.RightStickY, value.Y);
			}
		}
	}


	class iOSGameControllerMapper : IGamepadMapper
	{
		/// <summary>
		/// Matches the Xbox table except that raw buttons 0 to 2 have no input, so start and back
		/// are never reported through this mapper.
		/// </summary>
		private readonly Gamepad.InputSource[] buttonMapping =
		{
			null, null, null,
			Gamepad.InputSource.ButtonA,
			Gamepad.InputSource.ButtonB,
			Gamepad.InputSource.ButtonX,
			Gamepad.InputSource.ButtonY,
			Gamepad.InputSource.ButtonLB,
			Gamepad.InputSource.ButtonRB,
			null, null,
			Gamepad.InputSource.ButtonLeft,
			Gamepad.InputSource.ButtonRight,
			Gamepad.InputSource.ButtonUp,
			Gamepad.InputSource.ButtonDown,
		};

		public void OnButtonChanged(int button, bool pressed, Action<Gamepad.InputSource, float> onInputChanged)
		{
			if (button < buttonMapping.Length)
			{
				Gamepad.InputSource input = buttonMapping[button];
				if (null != input)
				{
					onInputChanged(input, pressed ? 1.0f : 0.0f);
				}
			}
		}

		public void OnStickChanged(int stick, Vector2 value, Action<Gamepad.InputSource, float> onInputChanged)
		{
			if (0 == stick)
			{
				onInputChanged(Gamepad.InputSource.LeftStickX, value.X);
				onInputChanged(Gamepad.InputSource.LeftStickY, value.Y);
			}
			else if (1 == stick)
			{
				onInputChanged(Gamepad.InputSource.RightStickX, value.X);
				onInputChanged(Gamepad.InputSource.RightStickY, value.Y);
			}
		}
	}
}
