using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Ixtarex.OnlinePlatform {
    /// <summary>
    /// One value kept by the CacheManager under a key and a set of ids, until it expires.
    /// </summary>
    public class CacheItem {
        /// <summary>
        /// Private items are found by their owner alone, shared ones by anyone.
        /// </summary>
        public enum CachePermission {
            Private,
            Shared,
        }

        public object Value { get; set; }
        public AlertType Key { get; set; }
        public List<UUID> Ids { get; set; }
        public DateTime Expiry { get; set; }
        public string Owner { get; set; }
        public CachePermission Permission { get; set; }
    }

    /// <summary>
    /// The process's cache of values already seen (such as alerts already notified), kept in memory.
    /// </summary>
    public static class CacheManager {
        private static readonly List<CacheItem> items = new List<CacheItem>();

        /// <summary>
        /// Whether an unexpired value of that type is kept under the key and the same ids, readable by
        /// the owner.
        /// </summary>
        public static Task<bool> FindInCache(Type type, AlertType key, List<UUID> ids, string owner, CacheItem.CachePermission permission) {
            lock (items) {
                items.RemoveAll(item => item.Expiry <= DateTime.UtcNow);
                return Task.FromResult(items.Any(item => type.IsInstanceOfType(item.Value) && item.Key.Equals(key) && item.Ids.SequenceEqual(ids) &&
                    (item.Permission == CacheItem.CachePermission.Shared || item.Owner == owner)));
            }
        }

        /// <summary>
        /// Keeps the value under the key and the ids for the given time.
        /// </summary>
        public static Task AddInCache(object value, AlertType key, List<UUID> ids, TimeSpan lifetime, string owner, CacheItem.CachePermission permission) {
            lock (items) {
                items.Add(new CacheItem { Value = value, Key = key, Ids = ids, Expiry = DateTime.UtcNow + lifetime, Owner = owner, Permission = permission });
            }
            return Task.CompletedTask;
        }
    }
}
