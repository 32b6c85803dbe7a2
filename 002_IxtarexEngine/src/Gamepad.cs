using Ixtarex.Math;
using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Write-only settings. Each setter stores its value exactly as given, with no clamping or
	/// validation.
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


	class XboxMapper : IGamepadMapper
	{
		/// <summary>
		/// The array index is the raw button number and null slots produce no input. Moving an
		/// entry remaps every button after it.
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
			// Indices past the end of the table are dropped. Callers must pass a non-negative
			// index.
			if (button < buttonMapping.Length)
			{
				Gamepad.InputSource input = buttonMapping[button];
				if (null != input)
				{
					// Buttons are reported as 1 or 0, so they share the float channel with the
					// stick axes.
					onInputChanged(input, pressed ? 1.0f : 0.0f);
				}
			}
		}

		public void OnStickChanged(int stick, Vector2 value, Action<Gamepad.InputSource, float> onInputChanged)
		{
			// Stick 0 is left and stick 1 is right. Any other index is ignored. X is always
			// reported before Y.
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


	/// <summary>
	/// This is the Xbox layout with the first three slots null, so Start and Back never come from
	/// this mapper. Indices 3 to 14 match the Xbox table.
	/// </summary>
	class iOSGameControllerMapper : IGamepadMapper
	{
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
