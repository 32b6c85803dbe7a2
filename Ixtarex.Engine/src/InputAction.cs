/*
 * Stages values for named actions and commits them once per step, keeping the previous committed
 * value so press and release edges can be read. Each commit that had staged input raises Changed.
 * Muting parks the current value and redirects new input into the parked copy until unmuting
 * stages it again. The axis classes combine pairs of already committed actions into a signed float
 * or a two-dimensional vector, so they must be committed after their actions. InputState is the
 * value pair they all share.
 */
using System;
using MathF = Ixtarex.Engine.Math;

namespace Ixtarex.Engine
{
	public class InputAction
	{
		public readonly string Name;

		public event Action Changed;

		public InputState Value
		{
			get
			{
				return value;
			}
		}

		public InputState LastValue
		{
			get
			{
				return lastValue;
			}
		}

		public bool IsPressed
		{
			get
			{
				return value.State;
			}
		}

		public bool WasPressed
		{
			get
			{
				// This is true only between the commit that raised the state and the next commit,
				// because each commit moves the current value into lastValue.
				return value.State && !lastValue.State;
			}
		}

		public bool WasReleased
		{
			get
			{
				return !value.State && lastValue.State;
			}
		}

		public bool HasChanged
		{
			get
			{
				return value.State != lastValue.State || value.Value != lastValue.Value;
			}
		}

		public InputAction()
		{
		}

		/// <summary>
		/// On an input queued for a skill (not a device's): the skill's id, the aimed position and
		/// how it aims.
		/// </summary>
		public string ActionID { get; set; }

		public Vector3 Target { get; set; }

		public TargetingProperties TargetingProperties { get; set; }

		internal InputAction(string name)
		{
			Name = name;
		}

		public void SetValue(float value)
		{
			pendingValue.Set(value);
			if (muted)
			{
				// While muted, only the pressed state survives: SetValue(0.4f) stores 1 in the
				// parked value, and nothing is committed.
				mutedValue.Set(pendingValue.State ? 1.0f : 0.0f);
			}
			else
			{
				pendingCommit = true;
			}
		}

		public void SetValue(bool value)
		{
			pendingValue.Set(value);
			if (muted)
			{
				mutedValue.Set(pendingValue.State ? 1.0f : 0.0f);
			}
			else
			{
				pendingCommit = true;
			}
		}

		public void Commit()
		{
			if (pendingCommit)
			{
				pendingCommit = false;

				// The old value moves into lastValue first, so WasPressed and WasReleased compare
				// this commit with the one before it.
				lastValue = value;
				value = pendingValue;
				pendingValue.Reset();

				// The handler list is copied to a local before the null check, so a handler
				// removed between the test and the call cannot leave it null.
				Action action = Changed;
				if (null != action)
				{
					action();
				}
			}
		}

		/// <summary>
		/// The value is staged and committed at once, so the Changed handlers run with it.
		/// </summary>
		public void ExecuteCallback(float value)
		{
			SetValue(value);
			Commit();
		}

		/// <summary>
		/// Clears all three values and the pending flag. The muted flag and the parked value are
		/// kept.
		/// </summary>
		public void Reset()
		{
			lastValue.Reset();
			value.Reset();
			pendingValue.Reset();
			pendingCommit = false;
		}

		public bool Mute
		{
			set
			{
				// Muting saves and clears the current value. Unmuting clears the flag and stages
				// the saved state for the next commit.
				if (value != muted)
				{
					muted = value;
					if (muted)
					{
						mutedValue = this.value;
						this.value.Reset();
						pendingValue.Reset();
						pendingCommit = false;
					}
					else
					{
						pendingValue = mutedValue;
						pendingCommit = true;
					}
				}
			}
		}


		private InputState value;
		private InputState lastValue;
		private InputState pendingValue;
		private bool pendingCommit;
		private bool muted;
		private InputState mutedValue;
	}


	public class InputActionAxis
	{
		public InputActionAxis(InputAction negative, InputAction positive)
		{
			this.negative = negative;
			this.positive = positive;
		}

		public void Commit()
		{
			// Reads committed values, so both actions must have committed first. For example,
			// positive 1 and negative 0.25 give 0.75.
			float temp = positive.Value.Value - negative.Value.Value;
			Value = temp;
		}

		public float Value
		{
			get;
			private set;
		}

		public void Reset()
		{
			Value = 0.0f;
		}


		private InputAction negative;
		private InputAction positive;
	}


	public class InputActionDoubleAxis
	{
		public InputActionDoubleAxis(InputAction xNegative, InputAction xPositive, InputAction yNegative, InputAction yPositive)
		{
			this.xNegative = xNegative;
			this.xPositive = xPositive;
			this.yNegative = yNegative;
			this.yPositive = yPositive;
		}

		public void Commit()
		{
			Vector2 temp = new Vector2(xPositive.Value.Value - xNegative.Value.Value, yPositive.Value.Value - yNegative.Value.Value);
			float length = temp.Length;
			// Below the epsilon the vector counts as zero, which also keeps a zero-length vector
			// from being normalized.
			if (length > MathF.Epsilon)
			{
				temp.Normalize();
				// Both Min arguments are equal, so max works out to the length, and factor keeps it up
				// to 1: (0.5,0) stays (0.5,0), and (1,1) gives about (0.707, 0.707).
				float max = MathF.Abs(temp.X) * MathF.Min(MathF.Abs(xPositive.Value.Value - xNegative.Value.Value), System.Math.Abs(xNegative.Value.Value - xPositive.Value.Value));
				max += MathF.Abs(temp.Y) * MathF.Min(MathF.Abs(yPositive.Value.Value - yNegative.Value.Value), System.Math.Abs(yNegative.Value.Value - yPositive.Value.Value));
				float factor = MathF.Min(max, 1.0f);
				Value = new Vector2(temp.X * factor, temp.Y * factor);
			}
			else
			{
				Value = Vector2.Zero;
			}
		}

		public Vector2 Value
		{
			get;
			private set;
		}

		public void Reset()
		{
			Value = Vector2.Zero;
		}


		private InputAction xNegative;
		private InputAction xPositive;
		private InputAction yNegative;
		private InputAction yPositive;
	}


	public struct InputState
	{
		public bool State;
		public float Value;

		public void Set(bool state)
		{
			State = state;
			if (State)
			{
				Value = 1.0f;
			}
			else
			{
				Value = 0.0f;
			}
		}

		public void Set(float value)
		{
			Value = value;
			// Any magnitude above the epsilon counts as pressed, including negative values:
			// Set(-0.3f) keeps -0.3 and sets State to true.
			State = MathF.Epsilon < MathF.Abs(value);
		}

		public void Reset()
		{
			State = false;
			Value = 0.0f;
		}
	}
}
