using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Turns a model's morpheme network (e.g. a skill's directional model) towards the aim: the
	/// aim direction goes to the network's Vector3 control parameter.
	/// </summary>
	[Component("Animation/Direction Clean Morpheme")]
	public class DirectionCleanMorphemeComponent : Component
	{
		Vector3 direction;

		/// <summary>
		/// Name of the network's Vector3 control parameter that takes the direction.
		/// </summary>
		public string DirectionControlParameter { get; set; } = "Direction";

		public Vector3 Direction
		{
			get { return direction; }
			set
			{
				direction = value;
				MorphemeComponent morpheme = GameObject.GetComponent<MorphemeComponent>();
				int id = morpheme != null ? morpheme.GetNodeIDFromNodeName(DirectionControlParameter) : -1;
				if (id >= 0)
				{
					morpheme.SetVector3(id, value);
				}
			}
		}
	}
}
