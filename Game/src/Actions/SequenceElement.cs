using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A step of an Actions.Action.
	/// </summary>
	public abstract class SequenceElement
	{
		/// <summary>
		/// The component the element works on (null: none).
		/// </summary>
		public Component Component { get; protected set; }

		/// <summary>
		/// One frame of the element, deltaTime after the one before; true once it has ended.
		/// </summary>
		public abstract bool Update(Actions.Action action, Time deltaTime);
	}
}
