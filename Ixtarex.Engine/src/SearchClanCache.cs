/*
 * Stores a batch of clans keyed by name, each wrapped in a ClanHolder stamped with ServerTime, in
 * a dictionary marked for serialization and reliable sync. Subscribers to CacheChanged are told
 * once per batch, not once per clan.
 */
using System;
using System.Collections.Generic;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Ixtarex.Engine
{
    public class SearchClanCache
    {
        [Serialize, SyncReliable]
        private Dictionary<string, ClanHolder> cache;

        private TimeSpan expiration;
        private System.EventHandler onCacheChanged;

        private DateTime lastCall;
        private List<Clan> lastCallClans;
        private Random rng;

        public TimeSpan Expiration
        {
            set
            {
                expiration = value;
            }
        }

        public DateTime ServerTime { get; private set; }

        public event EventHandler CacheChanged
        {
            add { onCacheChanged += value; }
            remove { onCacheChanged -= value; }
        }

        public SearchClanCache()
        {
            cache = new Dictionary<string, ClanHolder>();
        }

        public SearchClanCache(int expirationInSeconds)
            : this()
        {
            expiration = TimeSpan.FromSeconds(expirationInSeconds);
        }

        public void AddOrReplace(List<Clan> clans)
        {
            // If two clans in the list share a name, the later one wins because it overwrites the
            // earlier holder.
            foreach (Clan clan in clans)
            {
                if (cache.ContainsKey(clan.name))
                    cache[clan.name] = new ClanHolder(clan, ServerTime);
                else
                    cache.Add(clan.name, new ClanHolder(clan, ServerTime));
            }

            // Raised once after the loop, even for an empty list, and with null as the event
            // arguments.
            if (onCacheChanged != null)
                onCacheChanged(this, null);
        }
    }
}
