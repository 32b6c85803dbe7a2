using System;
using Game;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The online platform the game runs on, as its screens reach it: its redeem requests.
	/// </summary>
	public class Platform
	{
		private static readonly Platform instance = new Platform();

		private readonly RedeemRequestManager redeemRequestManager = new RedeemRequestManager();

		public static Platform Instance()
		{
			return instance;
		}

		public RedeemRequestManager GetRedeemRequestManager()
		{
			return redeemRequestManager;
		}
	}

	/// <summary>
	/// Sends a code to the redeem service (through the profile's RedeemTwitchCoupon) and tells its
	/// listeners the answer.
	/// </summary>
	public class RedeemRequestManager
	{
		public event Action<TwitchRedeemRequestResponse> OnResponse;

		/// <summary>
		/// The code goes as a reliable command of the game server (the profile sends it no other way).
		/// </summary>
		public void SendRedeemRequest(string code, bool reliable)
		{
			PlayerProfileComponent.Instance.RedeemTwitchCoupon(code, response => OnResponse?.Invoke(response));
		}
	}
}
