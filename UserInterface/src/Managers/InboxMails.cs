using System.Collections.Generic;
using System.Linq;
using Game;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Managers
{
	/// <summary>
	/// The mails the menus put in the player's inbox.
	/// </summary>
	public class InboxMails
	{
		public static InboxMails Instance { get; } = new InboxMails();

		/// <summary>
		/// One mail listing the rewards given (id and amount of each).
		/// </summary>
		public void AddLevelRewardMail(List<RewardVO> rewards)
		{
			RootManager.Instance.Profile.AddInboxMessage(nameof(AddLevelRewardMail), string.Join(", ", rewards.Select(reward => reward.Id + " x" + reward.Amount)), InboxMessage.MessageType.BoostReward);
		}
	}
}
