using System.Net.Http;
using Ixtarex.Collections;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;
using System.Linq;
using Newtonsoft.Json.Linq;
using Ixtarex.Logs;

namespace Ixtarex.OnlinePlatform {
	/// <summary>
	/// These properties are write-only, so the stored values cannot be read back through this type.
	/// </summary>
	public class SuspiciousUser {
		Credential anonymous;
		int ggi;
		string version;
		string clientId;
		string env;
		float cheatFactor;
		public Credential Anonymous {
			set {
				anonymous = value;
			}
		}
		public int GGI {
			set {
				ggi = value;
			}
		}
		public string Version {
			set {
				version = value;
			}
		}
		public string ClientId {
			set {
				clientId = value;
			}
		}
		public string Environnement {
			set {
				env = value;
			}
		}
		public float CheatFactor {
			set {
				cheatFactor = value;
			}
		}
	}

	public class BanToolCampaign {


        /// <summary>
		/// All possible sanctions that can be applied
		/// </summary>
		public enum SanctionType
        {
			/// <summary>
			/// None is 0 and so is the default value. Members are numbered by order, so inserting
			/// or reordering changes the stored numbers.
			/// </summary>
			None,
			IncrementOffense,
			ResetOffense,
			DecrementOffense,
			ChatBan,
			SocialBan,
			GameBan,
			ChatUnban,
			SocialUnban,
			GameUnban,
			RemoveFromLeaderboard,
			NeedsAnalysis,
        }
		/// <summary>
		/// Optional, an instance of session that can be used by each call without the need to sign in before each call.
		/// </summary>
		public Session Session { get; private set; }

		/// <summary>
		/// The session is stored as given, with no null check.
		/// </summary>
		public BanToolCampaign(Session session) {
			Session = session;
		}

		/// <summary>
		/// The possible sanctions to apply when a player cheats
		/// </summary>
		public enum OffensePossibleChange {
			/// Top priority : the OLTP server handles ties against other combinations or the other possible changes from other actions
			Increase,
			/// Only decrements if below the maximum before the called "server cooldown time" has expired
			Decrease,
			/// Resets the offences
			Reset
		}

	}
}
