using System;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Ixtarex.Collections;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// API for interfacing with the OP Storage service
    /// </summary>
    public partial class StorageService : Service
    {
        /// <summary>
        /// Immutable view of one entry from a profile backup listing. The fields are readonly, so
        /// only the constructor can set them.
        /// </summary>
        public class ProfileBackup
        {
            public ProfileBackup (JObject rawData)
            {
            }

            public float TotalSpend { get { return totalSpend; } }
            public int Level { get { return level; } }
            public DateTime Date { get { return date; } }
            public int Size { get { return size; } }
            public string Id { get { return id; } }
            public string Index { get { return index; } }
            public JObject RawData { get { return rawData; } }

            private readonly float totalSpend;
            private readonly int level;
            private readonly DateTime date;
            private readonly int size;
            private readonly string id;
            private readonly string index;
            private readonly JObject rawData;
        }

        private Dictionary<Credential, Profile> profiles;

        /// <summary>
        /// Registers this client as the storage service under the given base path.
        /// </summary>
        public StorageService ()
            : base (Service.STORAGE_SERVICE, "/ba/storage/v1")
        {
        }

        /// <summary>
        /// Set a PLIST value given its key.
        /// </summary>
        /// <param name="selector">Key for the value.</param>
        /// <param name="value">New value for the PLIST.</param>
        /// <param name="ct">CancellationToken</param>
        public async Task setPlist (string selector, string value, CancellationToken ct = default (CancellationToken))
        {
            // No scope, credential, visibility or operation applies to a plain PLIST write, so
            // those slots are null or default.
            await request (HttpMethod.Put, "plist", selector, value, null, null, null, null, default (StorageApi.Operation), ct);
        }

        /// <summary>
        /// Find users whose nick matches the given name.
        /// </summary>
        /// <param name="name">Nick of user</param>
        /// <param name="limit">Size of list</param>
        /// <param name="include_fields">json value for the caller debug</param>
        /// <param name="ct">CancellationToken.</param>
        public async Task<String> findUserFromProfile (string name, int limit, string include_fields, CancellationToken ct = default (CancellationToken))
        {
            // Built by plain concatenation. For example, name "bob", limit 10 and include_fields
            // "x" give "n=bob&l=10&i=x". A null include_fields concatenates as empty and leaves a
            // trailing "&i=".
            String queryParams = "n=" + name + "&l=" + limit + "&i=" + include_fields;

            // Always searches as the currently authenticated user from Auth.
            FedRequestMessage message = FedRequestMessage.createFedMessageV2WithHeader (OnlinePlatform.HttpMethod.Get, this, "/profile/n:" + queryParams, Auth.getCredential ());

            HttpResponseMessage httpResponseMessage = await request (message, ct);
            if (httpResponseMessage.IsSuccessStatusCode)
            {
                return await httpResponseMessage.Content.ReadAsStringAsync ();
            }
            // throwError builds the exception for a failed response. The throw ensures every path
            // of this non-void method ends in a return or a throw.
            throw throwError (httpResponseMessage);
        }

        /// <summary>
        /// Find users in profiles using the given credential.
        /// </summary>
        /// <param name="credential">Credential.</param>
        /// <param name="credentials">Word a searching.</param>
        /// <param name="include_fields">Another filter.</param>
        /// <param name="ct">CancellationToken.</param>
        public async Task<String> findUserFromProfileWithCredential(Credential credential, string credentials, string include_fields, CancellationToken ct = default (CancellationToken))
        { 
            // Unlike findUserFromProfile, this query has no "l" limit parameter.
            String queryParams = "n=" + credentials + "&i=" + include_fields;

            // Searches with the caller's credential instead of the one held by Auth.
            FedRequestMessage message = FedRequestMessage.createFedMessageV2WithHeader(OnlinePlatform.HttpMethod.Get, this, "/profile/n:" + queryParams, credential);

            HttpResponseMessage httpResponseMessage = await request(message, ct);
            if (httpResponseMessage.IsSuccessStatusCode)
            {
                return await httpResponseMessage.Content.ReadAsStringAsync();
            }
            throw throwError(httpResponseMessage);
        }
    }
}
