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
		/// Drops the actions bound on every device.
		/// </summary>
		void UnbindAll();
	}
}
