using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The UI shown in a room: the camera it is drawn with, given by the room when it becomes the
	/// current one.
	/// </summary>
	[Component("UI/UI", false)]
	public class UIComponent : Component
	{
		public CameraComponent Camera { get; set; }
	}
}
