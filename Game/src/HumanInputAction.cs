using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// An order the player gives a character by touch (CharacterComponent.SetHumanInput): go to a
	/// place, or attack a target.
	/// </summary>
	public abstract class HumanInputAction
	{
	}

	/// <summary>
	/// Go to a place.
	/// </summary>
	public class GoToAction : HumanInputAction
	{
		public Vector3 Position { get; private set; }

		public GoToAction(Vector3 position)
		{
			Position = position;
		}
	}

	/// <summary>
	/// Attack a target; a null target drops the current one.
	/// </summary>
	public class ChangeTargetAction : HumanInputAction
	{
		public ITargetable Target { get; private set; }

		public ChangeTargetAction(ITargetable target)
		{
			Target = target;
		}
	}
}
