/*
 * Holds a player's leaderboard values by key, with a dirty flag per key, and publishes changes in
 * batches. SetValue and AddValue update a value and mark its key dirty when the value actually
 * changes. PostDirtyLeaderboard stamps the time, clears each dirty flag and raises the changed
 * event for that key. Both dictionaries must be assigned before any of these calls.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Game
{
	public class LeaderboardProfile
	{
		public event LeaderboardProfile.LeaderboardDataChangedDelegate LeaderboardDataChangedEvent;

		private Dictionary<string, int> leaderboards;

		private Dictionary<string, bool> dirtyFlag;

		private long lastUpdatedTimestamp;

		public Dictionary<string, int> Leaderboards
		{
			get { return this.leaderboards; }
			set
			{
				this.leaderboards = value;
			}
		}

		public Dictionary<string, bool> DirtyFlag
		{
			get { return this.dirtyFlag; }
			set
			{
				this.dirtyFlag = value;
			}
		}

		public long Timestamp
		{
			get { return this.lastUpdatedTimestamp; }
			set
			{
				this.lastUpdatedTimestamp = value;
			}
		}

		public void SetValue(string key, int value, bool force = false)
		{
			// Without force, a zero for a key not yet present is dropped, so no key is created
			// just to hold 0.
			if (!force && !this.leaderboards.ContainsKey(key) && value == 0)
			{
				return;
			}
			bool changed = (!this.leaderboards.ContainsKey(key)) ? (value != 0) : (this.leaderboards[key] != value);
			// A key that is already dirty stays dirty until it is posted, even if a later set
			// brings back its earlier value.
			this.dirtyFlag[key] = changed || (this.dirtyFlag.ContainsKey(key) && this.dirtyFlag[key]);
			this.leaderboards[key] = value;
		}

		public void AddValue(string key, int value)
		{
			// A missing key counts as 0, so adding 5 to an absent key stores 5 and marks the key
			// dirty.
			int current = (!this.leaderboards.ContainsKey(key)) ? 0 : this.leaderboards[key];
			this.SetValue(key, current + value, false);
		}

		public void PostDirtyLeaderboard()
		{
			this.lastUpdatedTimestamp = (long)(System.DateTime.UtcNow - System.DateTime.UnixEpoch).TotalSeconds;
			// The loop iterates a copy because it writes to dirtyFlag, which would invalidate an
			// enumerator over the live dictionary.
			foreach (KeyValuePair<string, bool> current in new List<KeyValuePair<string, bool>>(this.dirtyFlag))
			{
				string key = current.Key;
				if (current.Value)
				{
					this.dirtyFlag[key] = false;
					if (this.leaderboards.ContainsKey(key) && this.LeaderboardDataChangedEvent != null)
					{
						this.LeaderboardDataChangedEvent(key, this.leaderboards[key]);
					}
				}
			}
		}

		public delegate void LeaderboardDataChangedDelegate(object key, object value);
	}
}
