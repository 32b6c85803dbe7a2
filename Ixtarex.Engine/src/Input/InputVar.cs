namespace Ixtarex.Engine.Input
{
	/// <summary>
	/// An input value as a preset's key bindings hand it on.
	/// </summary>
	public static class InputVar
	{
		/// <summary>
		/// The value of the bound keys (the count of them down), and the key that changed.
		/// </summary>
		public delegate void InputEvent(float value, object data);
	}
}
