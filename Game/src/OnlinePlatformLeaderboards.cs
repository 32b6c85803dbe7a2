using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// The online platform's leaderboards as the game asks for them: entries read over the player's session (each
	/// leaderboard by name), and a cache of what was read, by key.
	/// </summary>
	public class OnlinePlatformLeaderboards
	{
		private readonly Dictionary<string, object> cache = new Dictionary<string, object>();

		public void EmptyCache()
		{
			lock (cache)
				cache.Clear();
		}

		public void RemoveCacheEntry(string key)
		{
			lock (cache)
				cache.Remove(key);
		}

		/// <summary>
		/// Forgets what was read for that event: its cached entries (keys starting with its id).
		/// </summary>
		public void DeleteCustomRewardedEvent(string eventId)
		{
			lock (cache)
			{
				foreach (string key in cache.Keys.Where(k => k.StartsWith(eventId)).ToList())
					cache.Remove(key);
			}
		}

		/// <summary>
		/// The event leaderboard's entries from Bottom to Top, each entry's data read as the reward it gives; null
		/// without a session.
		/// </summary>
		public async Task<List<EventRewardProvider>> GetLeaderboardEntries(LeaderboardPageDescriptor descriptor, string eventId)
		{
			Session session = OnlinePlatformManager.Instance.Session;
			if (session == null)
				return null;
			Leaderboard.LeaderboardData data = await new Leaderboard(session, eventId).GetEntryListAsync(descriptor.Bottom, descriptor.Top - descriptor.Bottom);
			List<EventRewardProvider> providers = data.entries.Where(entry => entry.Data != null).Select(entry => entry.Data.ToObject<EventRewardProvider>()).ToList();
			lock (cache)
				cache[StringUtils.CacheString(eventId, descriptor.Bottom.ToString(), descriptor.Top.ToString())] = providers;
			return providers;
		}
	}

	/// <summary>
	/// A page of leaderboard entries to read: ranks from Bottom to Top, of an event's rewarded leaderboard or not,
	/// around the player or not.
	/// </summary>
	public class LeaderboardPageDescriptor
	{
		public bool Eventrewardable { get; set; }
		public bool Aroundme { get; set; }
		public int Top { get; set; }
		public int Bottom { get; set; }
	}

	/// <summary>
	/// The rewards an event's leaderboard gives, as its entry's data holds them.
	/// </summary>
	public class EventRewardProvider
	{
		public EventRewardDescriptor EventRewardDescriptor { get; set; } = new EventRewardDescriptor();
	}

	public class EventRewardDescriptor
	{
		public List<AchievedRanking> AchievedRankings { get; set; } = new List<AchievedRanking>();
	}

	/// <summary>
	/// A range of ranks (its length) and the rewards it gives.
	/// </summary>
	public class AchievedRanking
	{
		public int RankIntervalLength { get; set; }
		public RewardPackage RewardPackage { get; set; } = new RewardPackage();
	}

	public class RewardPackage
	{
		public List<PackageReward> Rewards { get; set; } = new List<PackageReward>();

		public IEnumerable<PackageReward> GetRewards()
		{
			return Rewards;
		}
	}

	public class PackageReward
	{
		public PackageRewardInfo RewardInfo { get; set; } = new PackageRewardInfo();
	}

	/// <summary>
	/// A reward's amount and product id.
	/// </summary>
	public class PackageRewardInfo
	{
		public int Amount { get; set; }
		public string PID { get; set; }

		public int GetAmount()
		{
			return Amount;
		}

		public string GetPID()
		{
			return PID;
		}
	}

	/// <summary>
	/// An event score not yet rewarded: the event's id and its values by name (the score in
	/// Constants.UnrewardedBucket).
	/// </summary>
	public class UnrewardedEventData
	{
		public string EventId { get; set; }
		public Dictionary<string, string> Primitives { get; set; } = new Dictionary<string, string>();
	}

	public static class StringUtils
	{
		/// <summary>
		/// A cache key made of its parts, joined with '|'.
		/// </summary>
		public static string CacheString(params string[] parts)
		{
			return string.Join("|", parts);
		}

		/// <summary>
		/// A price as the shop shows it: the amount (with two decimals when asked for or when it has
		/// a fraction), then its currency in brackets when one is given (before it when asked for),
		/// with a space between unless asked not to.
		/// </summary>
		public static string ComposePriceText(float price, string currency, bool withDecimals, bool currencyFirst, bool noSpace)
		{
			string amount = withDecimals || price != (int)price ? price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) : ((int)price).ToString(System.Globalization.CultureInfo.InvariantCulture);
			if (string.IsNullOrEmpty(currency))
				return amount;
			string space = noSpace ? "" : " ";
			return currencyFirst ? "(" + currency + ")" + space + amount : amount + space + "(" + currency + ")";
		}

		/// <summary>
		/// An amount of credits as the analytics and the shop write it: a number with its thousands
		/// grouped and at most two decimals; a text that is no number stays as it is.
		/// </summary>
		public static string GetDeltaDNACreditString(string amount)
		{
			double value;
			if (!double.TryParse(amount, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
				return amount;
			return value.ToString("#,0.##", System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The text before the first <paramref name="c"/> (all of it when there is none).
		/// </summary>
		public static string ToSubstringUpToChar(this string text, char c)
		{
			int index = text.IndexOf(c);
			return index < 0 ? text : text.Substring(0, index);
		}
	}
}
