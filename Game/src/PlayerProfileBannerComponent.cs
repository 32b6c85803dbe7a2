using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The player's profile banner in a room: the quad that shows its blurred background, set by
	/// the template.
	/// </summary>
	[Component("UI/Player Profile Banner", false)]
	public class PlayerProfileBannerComponent : Component
	{
		public GameObject BlurredBackgroundQuad { get; set; }
	}
}
