using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The trajectory of the main character's controls, added beside them on the main character
	/// manager's object.
	/// </summary>
	[Component("Character/Main Character/Control Trajectory")]
	[KeepInHeadlessMode(false)]
	public class ControlTrajectoryComponent : Component
	{
	}
}
