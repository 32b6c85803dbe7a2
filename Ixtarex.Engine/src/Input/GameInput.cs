using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Ixtarex.Engine.Input
{
	/// <summary>
	/// Should only be used internally, to expose bindable properties.
	/// </summary>
	class GameInput : IBindableInput
	{
		/// <summary>
		/// Multiplexers are committed and reset in list order.
		/// </summary>
		private readonly List<InputActionMultiplexer> multiplexedInputActions = new List<InputActionMultiplexer>();
		private readonly List<InputActionAxis> inputActionAxis = new List<InputActionAxis>();
		private readonly List<InputActionDoubleAxis> inputActionDoubleAxis = new List<InputActionDoubleAxis>();
		private readonly Dictionary<string, InputActionMultiplexer> multiplexersByName = new Dictionary<string, InputActionMultiplexer>();

#pragma warning disable 0169
		public int uniqueId;
#pragma warning restore 0169

		#region IUpdatable comp¡

		/// <summary>
		/// Invokes the callbacks of the InputActions committed this frame.
		/// </summary>
		public void Commit()
		{
			// A multiplexer with no buffered values invokes no callback.
			for (var i = 0; i < multiplexedInputActions.Count; i++)
			{
				var action = multiplexedInputActions[i];
				action.Commit();
			}
		}

		/// <summary>
		/// Call after Commit each frame. Otherwise the buffered values carry over into the next
		/// frame's comparison.
		/// </summary>
		public void Reset()
		{
			for (var i = 0; i < multiplexedInputActions.Count; i++)
			{
				var action = multiplexedInputActions[i];
				action.Reset();
			}
		}

		#endregion

		public void AddValue(string actionName, int sourceId, float value)
		{
			GetMultiplexer(actionName).AddValue(sourceId, value);
		}

		public InputAction GetAction(string actionName)
		{
			return GetMultiplexer(actionName).InputAction;
		}

		private InputActionMultiplexer GetMultiplexer(string actionName)
		{
			InputActionMultiplexer multiplexer;
			if (!multiplexersByName.TryGetValue(actionName, out multiplexer))
			{
				multiplexer = new InputActionMultiplexer(new InputAction(actionName));
				multiplexersByName.Add(actionName, multiplexer);
				multiplexedInputActions.Add(multiplexer);
			}
			return multiplexer;
		}

		/// <summary>
		/// An InputAction that has one or several values set this frame, multiplexes them into a single value.
		/// </summary>
		private class InputActionMultiplexer
		{
			private readonly List<SourceValue> valueBuffer = new List<SourceValue>();

			public readonly InputAction InputAction;

			
			public InputActionMultiplexer(InputAction action)
			{
				InputAction = action;
			}

			/// <summary>
			/// Registers the value from the value source sourceId.
			/// </summary>
			/// <param name="sourceId"></param>
			/// <param name="value"></param>
			public void AddValue(int sourceId, float value)
			{
				// Values are appended even when sourceId repeats, so every value from every source
				// competes.
				valueBuffer.Add(new SourceValue(sourceId, value));
			}

			/// <summary>
			/// Invokes the registered callbacks with the multiplexed input value.
			/// </summary>
			public void Commit()
			{
				if (valueBuffer.Count > 0)
				{
					float actionValue = 0;

					for (var i = 0; i < valueBuffer.Count; i++)
					{
						var value = valueBuffer[i].Value;

						// Absolute comparison: -0.701 -> +0.700
						if (Math.Abs(value) > Math.Abs(actionValue))
						{
							actionValue = value;
						}
					}
					InputAction.ExecuteCallback(actionValue);
				}
			}

			public void Reset()
			{
				valueBuffer.Clear();
			}

			private struct SourceValue
			{
				public readonly int SourceId;
				public readonly float Value;

				public SourceValue(int sourceId, float value)
				{
					SourceId = sourceId;
					Value = value;
				}
			}
		}

	}
}
