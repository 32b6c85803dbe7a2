/*
 * Keeps one copy of each clan keyed by its name, wrapped in a ClanHolder stamped with ServerTime,
 * in a dictionary marked for serialization and reliable sync. AddOrReplace stores a clan and then
 * raises CacheChanged for any subscribers.
 */
using System;
using System.Collections.Generic;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Ixtarex.Engine
{
    public class ClanCache
    {
        [Serialize, SyncReliable]
        private Dictionary<string, ClanHolder> cache;

        private TimeSpan expiration;
        private EventHandler onCacheChanged;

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

        public ClanCache()
        {
            cache = new Dictionary<string, ClanHolder>();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the dictionary exists first; an argument of
        /// 90 becomes a 90-second TimeSpan.
        /// </summary>
        public ClanCache(int expirationInSeconds)
            : this()
        {
            expiration = TimeSpan.FromSeconds(expirationInSeconds);
        }

        public void AddOrReplace(Clan clan)
        {
            // A clan whose name is already present overwrites the old holder, so each name maps to
            // one holder.
            if (cache.ContainsKey(clan.name))
                cache[clan.name] = new ClanHolder(clan, ServerTime);
            else
                cache.Add(clan.name, new ClanHolder(clan, ServerTime));

            // Handlers get null instead of EventArgs, even when nothing really changed.
            if (onCacheChanged != null)
                onCacheChanged(this, null);
        }
    }
}
