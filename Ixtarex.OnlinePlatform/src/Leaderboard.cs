/*
 * Wraps one named leaderboard of a session. Each async method builds a request with the Operations
 * leaderboard builders, passing this object, and sends it. Read methods then turn the JSON reply
 * into a LeaderboardEntry or a LeaderboardData. The constructor stores only the session, name and
 * sort order, so no request is made until a method is called. LeaderboardData parses a list reply
 * into the caller's entry, the page of entries and a total, building each entry with the
 * LeaderboardEntry constructor.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using System.Linq;
using Op = Ixtarex.OnlinePlatform.Operations;
namespace Ixtarex.OnlinePlatform
{
	public partial class Leaderboard
	{
		public enum LeaderboardSort
		{
			Ascending = 0x00,
			Descending = 0x01
		};
		public enum LeaderboardType
		{
			Simple = 0x00,
			League = 0x01,
			Tiered = 0x02
		};
		public enum ReplaceWhen
		{
			Always = 0x00,
			Higher = 0x01,
			Lower = 0x02
		}
		public int Score { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public LeaderboardSort Sort { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public string Name { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public string DisplayName { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public LeaderboardType ContainerType { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int GroupSize { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		/// <summary>
		/// Text form of Sort, which is the enum member's name, for example "Descending" for the
		/// default sort.
		/// </summary>
		public string SortString { [MethodImpl(MethodImplOptions.NoInlining)] get { return Sort.ToString(); } }
        
        /// <summary>
        /// Session the requests are made for; it is set once, in the constructor.
        /// </summary>
        private Session session;
        
        /// <summary>
        /// Sort defaults to Descending. DisplayName, ContainerType, GroupSize and Score are not set
        /// by this constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public Leaderboard(Session session, string name, LeaderboardSort sort = LeaderboardSort.Descending)
		{
			this.session = session;
			this.Name = name;
			this.Sort = sort;
		}

		/// <summary>
		/// Result of the list requests. The parameterless constructor leaves every field null or
		/// zero, and the JSON constructor fills the fields from a reply.
		/// </summary>
		public class LeaderboardData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public LeaderboardData()
			{
			}
            
            [MethodImpl(MethodImplOptions.NoInlining)]
			internal LeaderboardData(JObject leaderboard)
			{
				// A missing or non-object "myEntry" still gives an entry, whose Data is null and
				// whose values are defaults, so myEntry itself is never null here.
				myEntry = new LeaderboardEntry (leaderboard ["myEntry"] as JObject);
				// The reply must hold an "entries" array. If it is absent, list is null and Select
				// throws ArgumentNullException.
				var list = leaderboard ["entries"] as JArray;
				// Every array element becomes an entry. An element that is not an object goes
				// through the null path and yields an entry with default values.
				entries = list.Select(token => new LeaderboardEntry(token as JObject)).ToList();

				// A missing or null "totalEntries" counts as 0.
				totalEntries = leaderboard.Value<int?>("totalEntries") ?? 0;
			}

			public LeaderboardEntry myEntry;
			public List<LeaderboardEntry> entries;
			public int totalEntries;

			/// <summary>
			/// What a request asks for: the leaderboard's number, whether it is an event's rewarded
			/// leaderboard, and whether the entries around the player's are wanted.
			/// </summary>
			public int LeaderboardIndex { get; set; }
			public bool EventRewardable { get; set; }
			public bool AroundMe { get; set; }
		}
		public class LeaderboardEntry
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public LeaderboardEntry()
			{
			}

            /// <summary>
            /// Stores the JSON object as given, and reads its rank, score, name (the display name,
            /// else the entry's name), index, credential and federation id ("fed_id", as the other
            /// services' users send it). A null argument is accepted and leaves Data null.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public LeaderboardEntry(JObject jsonObject)
			{
				Data = jsonObject;
				if (jsonObject != null)
				{
					Rank = jsonObject.Value<int>("rank");
					Score = jsonObject.Value<int>("score");
					Name = jsonObject.Value<string>("displayName") ?? jsonObject.Value<string>("name");
					Index = jsonObject.Value<int>("index");
					Credential = jsonObject["credential"]?.ToObject<Credential>() ?? default(Credential);
					FedId = jsonObject.Value<string>("fed_id");
				}
			}

			/// <summary>
			/// Data is the only settable member. Assigning it later does not re-read Rank, Score or
			/// the other values, which are fixed in the constructor.
			/// </summary>
			public JObject Data { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
			public string Name { [MethodImpl(MethodImplOptions.NoInlining)] get; }
			public Credential Credential { [MethodImpl(MethodImplOptions.NoInlining)] get; }
			public int Index { [MethodImpl(MethodImplOptions.NoInlining)] get; }
			public int Rank { [MethodImpl(MethodImplOptions.NoInlining)] get; }
			public int Score { [MethodImpl(MethodImplOptions.NoInlining)] get; }

			public string FedId { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		}
        [MethodImpl(MethodImplOptions.NoInlining)]
		public async Task DeleteAsync(CancellationToken ct = default(CancellationToken))
		{
            var request = Op.Leaderboard.BuildDeleteRequest(this);
			// The reply is discarded, and the task completes once MakeRequestAsync does.
			var _ = await MakeRequestAsync(request, ct);

		}
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<LeaderboardEntry> GetEntryAsync(CancellationToken ct = default(CancellationToken))
		{
			var request = Op.Leaderboard.BuildGetEntryRequest(this);
            var response = await MakeJsonRequestAsync(request, ct);
			// A reply with no "leaderboardEntry" object still yields an entry, with Data and Name
			// null and Rank, Score and Index 0.
			var entry = response ["leaderboardEntry"] as JObject;

			return new LeaderboardEntry (entry);
		}
        
		[MethodImpl(MethodImplOptions.NoInlining)]
        public async Task SetScoreAsync(int score, 
            ReplaceWhen replaceWhen = ReplaceWhen.Higher, string displayName = null, CustomProperties customArgs = null,
            DateTime? expirationDate = null, int? expirationDuration = null, CancellationToken ct = default(CancellationToken))
		{
			// Uses the builder overload without an entry name, with the expiration as a DateTime.
			// The arguments go in the builder's order, so customArgs is passed last although it is
			// declared before the expiration parameters. replaceWhen defaults to Higher.
			var request = Op.Leaderboard.BuildSubmitScoreRequest(this, score, replaceWhen, displayName,
			    expirationDate, expirationDuration, customArgs);
            
			await MakeRequestAsync(request, ct);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        public async Task SubmitScoreAsync(string entryName, int score, 
            ReplaceWhen replaceWhen = ReplaceWhen.Higher, string displayName = null, 
			string expirationDate = null, int? expirationDuration = null, CustomProperties customArgs = null, 
            CancellationToken ct = default(CancellationToken)
		)
		{
			// Unlike SetScoreAsync, this names the entry, passing entryName before displayName,
			// and takes the expiration as a string.
			var request = Op.Leaderboard.BuildSubmitScoreRequest(this, score, replaceWhen, entryName,
                displayName, expirationDate, expirationDuration, customArgs);
			await MakeRequestAsync(request, ct);
		}
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task CreateEntryAsync(
            int groupSize, 
            int expiration, 
            CancellationToken ct = default(CancellationToken))
		{
			// groupSize and expiration are forwarded unchanged to CreateEntryRequest.
			var request = Op.Leaderboard.CreateEntryRequest(this, groupSize, expiration);
			await MakeRequestAsync(request, ct);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public async Task DeleteEntryAsync(string credential, CancellationToken ct = default(CancellationToken))
		{
			// credential picks the entry to delete, and the reply is not read.
			var request = Op.Leaderboard.DeleteEntryRequest (this, credential);
			var response = await MakeRequestAsync (request, ct);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<LeaderboardData> GetEntryListAsync(int offset = -1, int limit = -1, CancellationToken ct = default(CancellationToken))
		{
			// offset and limit are handed to the builder exactly as given, including the -1
			// defaults.
			var request = Op.Leaderboard.GetEntryListRequest (this, offset, limit);
			var response = await MakeJsonRequestAsync (request, ct);
			var entries = new LeaderboardData (response); 
			return entries;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<LeaderboardData> SocialListAsync(CancellationToken ct = default(CancellationToken))
		{
			// Takes no paging values, so the request is built from the leaderboard alone.
			var request = Op.Leaderboard.SocialListRequest (this);
			var response = await MakeJsonRequestAsync (request, ct);
			var entries = new LeaderboardData (response); 
			return entries;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<LeaderboardData> GetEntriesContextAsync(int offset, int limit, int distance, 
            CancellationToken ct = default(CancellationToken))
		{
			// All three values are required here, whereas GetEntriesNearRankAsync defaults them to
			// -1, -1 and 0. Both parse the reply into LeaderboardData in the same way.
			var request = Op.Leaderboard.GetEntriesContextRequest (this, offset, limit, distance);
			var response = await MakeJsonRequestAsync(request, ct);
			var data = new LeaderboardData (response);
			
			return data;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<LeaderboardData> GetEntriesNearRankAsync(int offset = -1, int limit = -1, 
            int distance = 0, CancellationToken ct = default(CancellationToken))
		{
			var request = Op.Leaderboard.GetEntriesNearRankRequest (this, offset, limit, distance);
			var response = await MakeJsonRequestAsync(request, ct);
			var data = new LeaderboardData (response);

			return data;
		}

        /// <summary>
        /// Plain int arguments bind to the offset-and-limit overload below, even when named limit,
        /// because int matches int exactly. This overload is reached with an int? value such as
        /// null or a nullable variable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<LeaderboardData> GetEntriesForIdAsync(string credential, int? limit = null, 
            CancellationToken ct = default(CancellationToken))
		{
			var request = Op.Leaderboard.GetEntriesForIdRequest (this, credential, limit);
			var response = await MakeJsonRequestAsync(request, ct);
			var data = new LeaderboardData(response);
			return data;
		}


        /// <summary>
        /// offset and limit default to -1 and go to the builder overload that takes both.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<LeaderboardData> GetEntriesForIdAsync(string credential, int offset = -1, int limit = -1, CancellationToken ct = default(CancellationToken))
		{
			var request = Op.Leaderboard.GetEntriesForIdRequest (this, credential, offset, limit);
			var response = await MakeJsonRequestAsync(request, ct);
			var data = new LeaderboardData (response);

			return data;
		}


        /// <summary>
        /// All paging values are optional here, and forEntryId is passed to the builder after
        /// offset and limit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<LeaderboardData> GetEntriesAroundIdAsync(int offset = -1, int limit = -1, string forEntryId = "", 
            CancellationToken ct = default(CancellationToken))
		{
			var request = Op.Leaderboard.GetEntriesAroundIdRequest (this, offset, limit, forEntryId);
			var response = await MakeJsonRequestAsync(request, ct);
			var data = new LeaderboardData (response);

			return data;
		}
	}
}
