using System;

namespace Ixtarex.Engine.Input
{
	/// <summary>
	/// An input made of other inputs (keys and their combinations): its value follows theirs.
	/// </summary>
	public abstract class CompoundInput : IInputSourceBinding
	{
		private readonly IInputSourceBinding[] inputs;

		protected CompoundInput(params IInputSourceBinding[] inputs)
		{
			this.inputs = inputs;
		}

		/// <summary>
		/// The value while none of its keys is down.
		/// </summary>
		public virtual float RestValue
		{
			get { return Combine(Array.ConvertAll(inputs, RestValueOf)); }
		}

		protected abstract float Combine(float[] values);

		private static float RestValueOf(IInputSourceBinding input)
		{
			var compound = input as CompoundInput;
			return compound != null ? compound.RestValue : 0f;
		}

		public virtual void Bind(IInputDevice device, Action<float> action)
		{
			// Each part keeps its last value (its rest value until it changes); the action gets
			// the combination each time a part changes.
			float[] values = Array.ConvertAll(inputs, RestValueOf);
			for (var i = 0; i < inputs.Length; i++)
			{
				var index = i;
				inputs[i].Bind(device, value =>
				{
					values[index] = value;
					action(Combine(values));
				});
			}
		}

		public virtual void UnbindAll()
		{
			foreach (var input in inputs)
				input.UnbindAll();
		}
	}

	/// <summary>
	/// One key: 1 while it is down, 0 else.
	/// </summary>
	public class KeyboardKeyInput : CompoundInput
	{
		public KeyboardKeyInput(Keyboard.Key key)
			: base(new Keyboard.Binding(key))
		{
		}

		protected override float Combine(float[] values)
		{
			return values[0] > 0f ? 1f : 0f;
		}
	}

	/// <summary>
	/// Set while any of its inputs is.
	/// </summary>
	public class CompoundInputOR : CompoundInput
	{
		public CompoundInputOR(params IInputSourceBinding[] inputs)
			: base(inputs)
		{
		}

		protected override float Combine(float[] values)
		{
			float value = 0f;
			foreach (var v in values)
				value = System.Math.Max(value, v);
			return value;
		}
	}

	/// <summary>
	/// Set while all of its inputs are.
	/// </summary>
	public class CompoundInputAND : CompoundInput
	{
		public CompoundInputAND(params IInputSourceBinding[] inputs)
			: base(inputs)
		{
		}

		protected override float Combine(float[] values)
		{
			float value = 1f;
			foreach (var v in values)
				value = System.Math.Min(value, v);
			return value;
		}
	}

	/// <summary>
	/// Set while its input is not.
	/// </summary>
	public class CompoundInputNOT : CompoundInput
	{
		public CompoundInputNOT(IInputSourceBinding input)
			: base(input)
		{
		}

		protected override float Combine(float[] values)
		{
			return 1f - System.Math.Min(1f, System.Math.Max(0f, values[0]));
		}
	}
}
