using System;

namespace Ixtarex.Engine.Input
{
	/// <summary>
	/// The inputs of one kind of device (keys, mouse buttons and axes, gamepad or on-screen
	/// controls) that an action of a preset is bound to.
	/// </summary>
	public interface IInputSourceBinding
	{
		/// <summary>
		/// The action gets the value of the inputs each time one of them changes on the device; a
		/// device of another kind is left alone.
		/// </summary>
		void Bind(IInputDevice device, Action<float> action);

		/// <summary>
		/// Attaches the source to the device under the action's name: the input's action of that
		/// name gets the source's values, as the values of the preset's source of that index.
		/// </summary>
		void BindDevice(IInputDevice device, string action, IBindableInput input, int sourceId)
		{
			input.GetAction(action);
			Bind(device, value => input.AddValue(action, sourceId, value));
		}

		/// <summary>
		/// Drops the actions bound on every device.
		/// </summary>
		void UnbindAll();
	}
}
