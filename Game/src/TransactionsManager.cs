using System;
using System.Security.Cryptography;
using System.Text;

namespace Game
{
    /// <summary>
    /// Ids of the profile's requests that change a table of the player's (a request sent again gets a
    /// new id).
    /// </summary>
    public static class TransactionsManager
    {
        static long requestCount;

        /// <summary>
        /// A new transaction id for a request of that player on that table at that time (milliseconds
        /// since the Unix epoch): the hash of the three and of the request's count, so two requests in
        /// the same millisecond still differ.
        /// </summary>
        public static Guid NextRequestTransactionIdForTable(string playerId, long unixTimestamp, string table)
        {
            long count = System.Threading.Interlocked.Increment(ref requestCount);
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(playerId + "|" + unixTimestamp + "|" + table + "|" + count));
            return new Guid(hash);
        }
    }
}
