using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The CRM transactions the player made while offline (e.g. "tutorial"), by name, kept in the player's
	/// profile until they are sent.
	/// </summary>
	public class CrmOfflineTransactionHolder
	{
		/// <summary>
		/// The profile's key the transactions are kept under.
		/// </summary>
		public const string ProfileKey = "crmOfflineTransactions";

		/// <summary>
		/// The transactions' values, by name.
		/// </summary>
		public Dictionary<string, string> Data { get; private set; } = new Dictionary<string, string>();

		/// <summary>
		/// The transactions kept in the local player's profile (none kept: an empty holder).
		/// </summary>
		public static CrmOfflineTransactionHolder GetCorrectedCrmOfflineTransactionHolder()
		{
			PlayerProfileComponent profile = PlayerProfileComponent.Instance;
			Dictionary<string, string> data = profile == null ? null : profile.Get<Dictionary<string, string>>(ProfileKey);
			return new CrmOfflineTransactionHolder { Data = data ?? new Dictionary<string, string>() };
		}

		/// <summary>
		/// A transaction's value as the holder keeps it: the amount, negated when it is taken away.
		/// </summary>
		public static string GetValueToAddString(string value, bool subtract)
		{
			return subtract ? "-" + value : value;
		}

		/// <summary>
		/// Keeps the transactions in the local player's profile.
		/// </summary>
		public void Save()
		{
			PlayerProfileComponent profile = PlayerProfileComponent.Instance;
			if (profile != null)
				profile.Set(ProfileKey, Data);
		}
	}
}
