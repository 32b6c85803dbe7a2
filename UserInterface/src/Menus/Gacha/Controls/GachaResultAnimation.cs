using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.Gacha.Controls
{
	/// <summary>
	/// The animation that reveals a summon or fusion result (Gacha, GachaFusion).
	/// </summary>
	public class GachaResultAnimation : Sprite
	{
		/// <summary>
		/// The rewards the animation reveals.
		/// </summary>
		public System.Collections.Generic.List<Game.IRewardData> RewardsData { get; set; }
	}
}
