using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Bridges.RewardAnimation
{
	/// <summary>
	/// One reward flying to the player's wallet: the reward and the screen area it starts from.
	/// </summary>
	public class RewardAnimationVO : VariableObject
	{
		public RewardVO Reward { get; set; }

		public Rectangle From { get; set; }
	}
}
