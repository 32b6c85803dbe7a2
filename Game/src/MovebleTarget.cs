using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A target that can move: IsMoving is true while its object changed place since the last
	/// frame. Skills read it to follow a moving target.
	/// </summary>
	[Component("Skills/MovebleTarget")]
	public class MovebleTarget : Component
	{
		Vector3 lastPosition;

		public bool IsMoving { get; private set; }

		public override void OnStart()
		{
			lastPosition = GameObject.WorldPosition;
			IsMoving = false;
		}

		public override void OnUpdate()
		{
			Vector3 position = GameObject.WorldPosition;
			IsMoving = position != lastPosition;
			lastPosition = position;
		}
	}
}
