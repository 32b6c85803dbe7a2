using System;

namespace UserInterface.Bridges.RewardAnimation
{
	/// <summary>
	/// Hands reward animations to the UI and tells listeners when one has played.
	/// </summary>
	public class RewardAnimationBridge : Bridge
	{
		/// <summary>
		/// Raised with the animation's parameter once the UI has played it.
		/// </summary>
		public event Action<object> AnimationComplete;

		/// <summary>
		/// Sends the animation to the UI.
		/// </summary>
		public void AddAnimation(RewardAnimationVO vo)
		{
			SendMessage(nameof(AddAnimation), vo);
		}

	}
}
