using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Makes a model's morpheme network look along an angle around the up axis: the angle and the
	/// two switches go to the network's control parameters.
	/// </summary>
	[Component("Animation/Directional Lookat Morpheme")]
	public class DirectionalLookatMorphemeComponent : Component
	{
		/// <summary>
		/// Name of the network's float control parameter that takes the angle (degrees).
		/// </summary>
		public string AngleControlParameter { get; set; } = "LookatAngle";

		/// <summary>
		/// Name of the network's bool control parameter that switches the look-at on.
		/// </summary>
		public string ActiveControlParameter { get; set; } = "LookatActive";

		/// <summary>
		/// Name of the network's bool control parameter that makes the turn immediate.
		/// </summary>
		public string ImmediateControlParameter { get; set; } = "LookatImmediate";

		public void StartLookat(float angle, bool active, bool immediate)
		{
			MorphemeComponent morpheme = GameObject.GetComponent<MorphemeComponent>();
			if (morpheme == null)
			{
				return;
			}

			int id = morpheme.GetNodeIDFromNodeName(AngleControlParameter);
			if (id >= 0)
			{
				morpheme.SetFloat(id, angle);
			}
			id = morpheme.GetNodeIDFromNodeName(ActiveControlParameter);
			if (id >= 0)
			{
				morpheme.SetBool(id, active);
			}
			id = morpheme.GetNodeIDFromNodeName(ImmediateControlParameter);
			if (id >= 0)
			{
				morpheme.SetBool(id, immediate);
			}
		}
	}
}
