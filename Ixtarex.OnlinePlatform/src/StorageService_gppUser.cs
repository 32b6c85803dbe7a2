using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Ixtarex.Collections;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
    public partial class StorageService
    {
        /// <summary>
        /// Get a previously set PLIST value for given GPP credentials and PLIST selector.
        /// </summary>
        /// <param name="credential">Credential.</param>
        /// <param name="scope">Scope. Not used for now.</param>
        /// <param name="selector">PLIST selector.</param>
        /// <param name="ct">CancellationToken</param>
        public async Task<String> getPlistV2(Credential credential, string scope, String selector, CancellationToken ct = default (CancellationToken))
        {
            // The path is "/plist/{gpp user id}/{full scope name}/values/{selector}". The scope is
            // expanded through the credential, so the same scope string can resolve differently
            // for different credentials.
            FedRequestMessage message = FedRequestMessage.createFedMessageV2WithHeader(Ixtarex.OnlinePlatform.HttpMethod.Get, this, "/plist/" + getGPPUserId(credential) + "/" + getFullScopeName(credential, scope) + "/values/" + selector , credential);
            HttpResponseMessage httpResponseMessage = await request(message, ct);
            if (httpResponseMessage.IsSuccessStatusCode)
            {
                return await httpResponseMessage.Content.ReadAsStringAsync();
            }

            // Any non-success status becomes an exception, so callers never receive an error body
            // as a value.
            throw throwError(httpResponseMessage);
        }

        /// <summary>
        /// Set a PLIST value for given GPP credentials, key and new value.
        /// </summary>
        /// <param name="selector">Key for the value.</param>
        /// <param name="value">New value for the PLIST.</param>
        /// <param name="scope">Scope. Not used for now.</param>
        /// <param name="credential">Credential.</param>
        /// <param name="ct">CancellationToken.</param>
        public async Task setPlistEntry (string selector, string value, string scope, Credential credential, CancellationToken ct = default (CancellationToken))
        {
            // The value travels as the request body, and the selector only appears in the path.
            FedRequestMessage message = FedRequestMessage.createFedMessageV2WithHeader (HttpMethod.Put, this, "/plist/" + getGPPUserId (credential) + "/" + getFullScopeName (credential, scope) + "/values/" + selector, credential, value);
            HttpResponseMessage httpResponseMessage = await request (message, ct);
            if (!httpResponseMessage.IsSuccessStatusCode)
            {
                throw throwError (httpResponseMessage);
            }
        }

        /// <summary>
        /// Set a PLIST value given its key.
        /// </summary>
        /// <param name="selector">Key for the value.</param>
        /// <param name="value">New value for the PLIST.</param>
        /// <param name="scope">Scope. Not used for now.</param>
        /// <param name="credential">Credential.</param>
        /// <param name="visibility">(Optional) Which other scopes can read this PLIST entry</param>
        /// <param name="ct">CancellationToken</param>
        public async Task setPlistEntry (string selector, string value, string scope, Credential credential, StorageApi.Visibility? visibility, CancellationToken ct = default (CancellationToken))
        {
            // Same path and body as the overload without visibility. Only the "v" query parameter
            // differs.
            FedRequestMessage message = FedRequestMessage.createFedMessageV2WithHeader (HttpMethod.Put, this, "/plist/" + getGPPUserId (credential) + "/" + getFullScopeName (credential, scope) + "/values/" + selector, credential, value);
            // A null visibility adds no "v" parameter at all.
            if (visibility.HasValue)
            {
                // Protected maps to "protected", and every other enum value maps to "private".
                if (visibility.Value == StorageApi.Visibility.Protected)
                {
                    message.setQueryParam ("v", "protected");
                }
                else
                {
                    message.setQueryParam ("v", "private");
                }
            }
            HttpResponseMessage httpResponseMessage = await request (message, ct);
            if (!httpResponseMessage.IsSuccessStatusCode)
            {
                throw throwError (httpResponseMessage);
            }
        }

        /// <summary>
        /// Remove a PLIST value given its key.
        /// </summary>
        /// <param name="selector">Key for the value.</param>
        /// <param name="scope">Scope. Not used for now.</param>
        /// <param name="credential">Credential.</param>
        /// <param name="ct">CancellationToken</param>
        public async Task removePlistEntry (string selector, string scope, Credential credential, CancellationToken ct = default (CancellationToken))
        {
            FedRequestMessage message = FedRequestMessage.createFedMessageV2WithHeader (HttpMethod.Delete, this, "/plist/" + getGPPUserId (credential) + "/" + getFullScopeName (credential, scope) + "/values/" + selector, credential);
            HttpResponseMessage httpResponseMessage = await request (message, ct);
            if (!httpResponseMessage.IsSuccessStatusCode)
            {
                throw throwError (httpResponseMessage);
            }
        }

        /* String data operations */

        /// <summary>
        /// Get the BLOB content associated with the given ID.
        /// </summary>
        /// <param name="key"> PLIST key for the value.</param>
        /// <param name="ct">CancellationToken</param>
        public async Task<byte[]> getBlob (Credential credential, string scope, string key, CancellationToken ct = default (CancellationToken))
        {
            // The path is "/blob/{gpp user id}/{full scope name}/{key}".
            FedRequestMessage message = FedRequestMessage.createFedMessageV2WithHeader (OnlinePlatform.HttpMethod.Get, this, "/blob/" + getGPPUserId (credential) + "/" + getFullScopeName (credential, scope) + "/" + key, credential);
            HttpResponseMessage httpResponseMessage = await request (message, ct);
            if (httpResponseMessage.IsSuccessStatusCode)
            {
                // Read as raw bytes, so blob content comes back with no charset decoding.
                return await httpResponseMessage.Content.ReadAsByteArrayAsync();
            }

            throw throwError (httpResponseMessage);
        }

        /// <summary>
        /// Set data as a BLOB associated with a given key
        /// </summary>
        /// <param name="key"> Key for the value. </param>
        /// <param name="data"> New data for the blob </param>
        /// <param name="ct">CancellationToken</param>
        public async Task<HttpResponseMessage> setBlob (string key, string data, CancellationToken ct = default (CancellationToken))
        {
            // Defaults to Private visibility with no expiration, category or indexes.
            return await setBlob(key, data, StorageApi.Visibility.Private, null, null, null, ct);
        }

        /// <summary>
        /// Set data as a BLOB associated with a given key
        /// </summary>
        /// <param name="key"> Key for the value. </param>
        /// <param name="data"> New data for the blob </param>
        /// <param name="visibility"> (Optional) Which other scopes can read this BLOB entry </param>
        /// <param name="expiration"> (Optional) Number of days until BLOB expires </param>
        /// <param name="category"> (Optional) Category to which the BLOB entry belongs</param>
        /// <param name="indexes"> (Optional) Defines which custom indexes are associated with this entry </param>
        /// <param name="ct">CancellationToken</param>
        public async Task<HttpResponseMessage> setBlob (string key, string data, StorageApi.Visibility visibility, int? expiration, string category, JObject indexes, CancellationToken ct = default (CancellationToken))
        {
            // This overload takes the user id, scope and credential from Auth, so it always writes
            // for the currently authenticated user.
            FedRequestMessage message = FedRequestMessage.createFedMessageV2WithHeader (OnlinePlatform.HttpMethod.Put, this, "/blob/" + Auth.getGppId () + "/" + Auth.getFullScopeName () + "/" + key, Auth.getCredential (), data);
            // With a value, the expiration is sent as its digits. For example, 30 gives "x=30".
            if (expiration != null)
            {
                message.setQueryParam ("x", expiration.ToString ());
            }
            // Only Protected adds a "v" parameter. Private sends none.
            if (visibility == StorageApi.Visibility.Protected)
            {
                message.setQueryParam ("v", "protected");

            }
            if (category != null)
            {
                message.setQueryParam("c", category);
            }
            // A non-null indexes object becomes the message content.
            if (indexes != null)
            {
                message.content = indexes;
            }
            else
            {
                // default(JObject) is null, so the content is null when no indexes are given.
                message.content = default (JObject);
            }

            // The response is returned without a status check. Callers must test
            // IsSuccessStatusCode themselves, unlike the getters in this class, which throw.
            return await request (message, ct);
        }

        /// <summary>
        /// Set data as a BLOB for given GGP credentials and key
        /// </summary>
        /// <param name="key"> Key for the value. </param>
        /// <param name="data"> New data for the blob </param>
        /// <param name="credential"> Credentials </param>
        /// <param name="ct">CancellationToken</param>
        public async Task<HttpResponseMessage> setBlob (string key, string data, Credential credential, CancellationToken ct = default (CancellationToken))
        {
            // The scope is fixed to "user", and the blob is written as Private with no expiration,
            // category or indexes.
            return await setBlob (key, data, "user", credential, StorageApi.Visibility.Private, null, null, null, ct);
        }

        /// <summary>
        /// Set data as a BLOB for given GGP credentials and key
        /// </summary>
        /// <param name="key"> Key for the value. </param>
        /// <param name="data"> New data for the blob </param>
        /// <param name="credential"> Credentials </param>
        /// <param name="visibility"> Which other scopes can read this BLOB entry </param>
        /// <param name="expiration"> (Optional) Number of days until BLOB expires </param>
        /// <param name="category"> (Optional) Category to which the BLOB entry belongs</param>
        /// <param name="indexes"> (Optional) Defines which custom indexes are associated with this entry </param>
        /// <param name="ct">CancellationToken</param>
        public async Task<HttpResponseMessage> setBlob (string key, string data, Credential credential, StorageApi.Visibility visibility, int? expiration, string category, JObject indexes, CancellationToken ct = default (CancellationToken))
        {
            // The scope is fixed to "user". The caller's visibility and options are passed through
            // unchanged.
            return await setBlob (key, data, "user", credential, visibility, expiration, category, indexes, ct);
        }

        /// <summary>
        /// Set data as a BLOB for given GGP credentials and key
        /// </summary>
        /// <param name="key"> Key for the value. </param>
        /// <param name="data"> New data for the blob </param>
        /// <param name="scope"> Scope. Not used for now.</param>
        /// <param name="credential"> Credentials </param>
        /// <param name="visibility"> Which other scopes can read this BLOB entry </param>
        /// <param name="expiration"> (Optional) Number of days until BLOB expires </param>
        /// <param name="category"> (Optional) Category to which the BLOB entry belongs</param>
        /// <param name="indexes"> (Optional) Defines which custom indexes are associated with this entry </param>
        /// <param name="ct">CancellationToken</param>
        public async Task<HttpResponseMessage> setBlob (string key, string data, string scope,
            Credential credential, StorageApi.Visibility visibility, int? expiration, string category, JObject indexes,
            CancellationToken ct = default (CancellationToken))
        {
            // Same rules as the Auth-based overload, but the user id, scope and credential all
            // come from the given credential.
            FedRequestMessage message = FedRequestMessage.createFedMessageV2WithHeader (Ixtarex.OnlinePlatform.HttpMethod.Put,
                this, "/blob/" + getGPPUserId (credential) + "/" + getFullScopeName (credential, scope) + "/" + key, 
                credential, data);
            if (expiration != null)
            {
                message.setQueryParam ("x", expiration.ToString ());
            }
            if (visibility == StorageApi.Visibility.Protected)
            {
                message.setQueryParam ("v", "protected");

            }
            if (category != null)
            {
                message.setQueryParam("c", category);
            }
            if (indexes != null)
            {
                message.content = indexes;
            }
            else
            {
                message.content = default (JObject);
            }

            // The raw response is returned, so the caller must check the status.
            return await request (message, ct);
        }

        /// <summary>
        /// Set the blob visibility for scopes different to the data owner ("user" scope).
        /// </summary>
        /// <param name="key"> Key for the value. </param>
        /// <param name="ct">CancellationToken</param>
        public async Task<HttpResponseMessage> updateBlobEntryVisibility (string key, CancellationToken ct = default (CancellationToken))
        {
            // A null scope makes the target overload fall back to Auth's default full scope name.
            return await updateBlobEntryVisibility (key, null, StorageApi.Operation.updateVisibility, ct);
        }

        /// <summary>
        /// Set the blob visibility for the given scope ("scope")
        /// </summary>
        /// <param name="key"> Key for the value. </param>
        /// <param name="scope"> Scope to which this blob entry visibility belongs. </param>
        /// <param name="operation"> type of operation </param>
        /// <param name="ct">CancellationToken</param>
        public async Task<HttpResponseMessage> updateBlobEntryVisibility (string key, string scope,
            StorageApi.Operation operation, CancellationToken ct = default (CancellationToken))
        {
            // Rejects any other operation with ArgumentException before a request is built.
            if (operation != StorageApi.Operation.updateVisibility)
            {
                throw new ArgumentException ("Unexpected blob operation type. Expected updateVisibility.");
            }

            string fullScopeName;
            // A null or empty scope uses the default full scope name, and any other scope is
            // expanded with Auth's current credential.
            if (string.IsNullOrEmpty (scope))
            {
                fullScopeName = Auth.getFullScopeName ();
            }
            else
            {
                fullScopeName = Auth.getFullScopeName (Auth.getCredential (), scope);
            }
            
            // The visibility value sent is always "protected".
            return await request (HttpMethod.Patch, "blob/" + Auth.getGppId () + "/" + fullScopeName + "/" + key, "visibility", "protected", scope, Auth.getCredential (), null, null, operation, ct);
        }

        /// <summary>
        /// Set the blob visibility for the given scope ("scope")
        /// </summary>
        /// <param name="key"> Key for the value. </param>
        /// <param name="scope"> Scope to which this blob entry visibility belongs. </param>
        /// <param name="credential"> Credential </param>
        /// <param name="ct">CancellationToken</param>
        public async Task<HttpResponseMessage> updateBlobEntryVisibility (string key, string scope,
            Credential credential, CancellationToken ct = default (CancellationToken))
        {
            // Delegates with the updateVisibility operation.
            return await updateBlobEntryVisibility (key, scope, credential, StorageApi.Operation.updateVisibility, ct);
        }

        /// <summary>
        /// Set the blob visibility for the given scope ("scope")
        /// </summary>
        /// <param name="key"> Key for the value. </param>
        /// <param name="scope"> Scope to which this blob entry visibility belongs. </param>
        /// <param name="operation"> type of operation </param>
        /// <param name="credential"> Credential </param>
        /// <param name="ct">CancellationToken</param>
        public async Task<HttpResponseMessage> updateBlobEntryVisibility (string key, string scope,
            Credential credential, StorageApi.Operation operation, CancellationToken ct = default (CancellationToken))
        {
            FedRequestMessage message = FedRequestMessage.createFedMessageV2WithHeader (OnlinePlatform.HttpMethod.Patch,
                this, "/blob/" + getGPPUserId (credential) + "/" + getFullScopeName (credential, scope) + "/" + key,
                credential);
            // The visibility is always set to "protected" here.
            message.AddField ("visibility", "protected");
            
            // The raw response is returned with no status check.
            return await request (message, ct);
        }

        /// <summary>
        /// Retrieves a listing of blob which are the current user owns.
        /// Will not return blobs set by beta or live admin tools.
        /// </summary>
        /// <param name="category"> (Optional) Category to which the blob entry belongs</param>
        /// <param name="ct">CancellationToken</param>
        public async Task<String> getBlobListEntry (string category, CancellationToken ct = default (CancellationToken))
        {
            // Delegates with Credential.Me, the session's own.
            return await getBlobListEntry (category, Credential.Me, ct);
        }

        /// <summary>
        /// Retrieves a listing of blob which are the current user owns.
        /// Will not return blobs set by beta or live admin tools.
        /// </summary>
        /// <param name="category"> (Optional) Category to which the blob entry belongs</param>
        /// <param name="credential"> Credential </param>
        /// <param name="ct">CancellationToken</param>
        public async Task<String> getBlobListEntry (string category, Credential credential, CancellationToken ct = default (CancellationToken))
        {
            // Lists under the user id only, with no scope segment in the path.
            FedRequestMessage message = FedRequestMessage.createFedMessageV2WithHeader (Ixtarex.OnlinePlatform.HttpMethod.Get, this, "/blob/" + getGPPUserId (credential), credential);
            // The "c" parameter is only sent when a category is given, so null lists every
            // category.
            if (category != null)
            {
                message.setQueryParam ("c", category);
            }
            HttpResponseMessage httpResponseMessage = await request (message, ct);
            if (httpResponseMessage.IsSuccessStatusCode)
            {
                return await httpResponseMessage.Content.ReadAsStringAsync ();
            }

            throw throwError (httpResponseMessage);
        }

        /// <summary>
        /// Retrieves a listing of blob which are writable by the current scope (but do not have to be owned).
        /// </summary>
        /// <param name="category"> (Optional) Category to which the blob entry belongs</param>
        /// <param name="scope"> Scope </param>
        /// <param name="credential"> Credential </param>
        /// <param name="ct">CancellationToken</param>
        public async Task<String> getBlobListEntryInScope (string category, string scope, Credential credential,
            CancellationToken ct = default (CancellationToken))
        {
            // The path carries no user id. Selection relies on the credential and the optional
            // filters.
            FedRequestMessage message = FedRequestMessage.createFedMessageV2WithHeader (Ixtarex.OnlinePlatform.HttpMethod.Get,
                this, "/blob", credential);
            if (category != null)
            {
                message.setQueryParam ("c", category);
            }
            // The scope is sent as given, without the getFullScopeName expansion the per-user
            // paths use.
            if (scope != null)
            {
                message.setQueryParam ("scope", scope);
            }
            HttpResponseMessage httpResponseMessage = await request (message, ct);
            if (httpResponseMessage.IsSuccessStatusCode)
            {
                return await httpResponseMessage.Content.ReadAsStringAsync ();
            }

            throw throwError (httpResponseMessage);
        }

        /// <summary>
        /// Removes all blobs from the storage solution from the current user for the current scope.
        /// </summary>
        /// <param name="ct">CancellationToken</param>
        public async Task deleteAllBlob (CancellationToken ct = default (CancellationToken))
        {
            // Uses the relative-path overload of request with every optional slot empty.
            HttpResponseMessage httpResponseMessage = await request (HttpMethod.Delete, "blob", null, null, null, null, null, null, default (StorageApi.Operation), ct);
            if (!httpResponseMessage.IsSuccessStatusCode)
            {
                throw throwError (httpResponseMessage);
            }
        }

        /// <summary>
        /// Removes all blobs from the storage solution from the current user for the current scope.
        /// </summary>
        /// <param name="credential"> Credential </param>
        /// <param name="ct">CancellationToken</param>
        public async Task deleteAllBlob (Credential credential, CancellationToken ct = default (CancellationToken))
        {
            // Deletes under "/blob" for the given credential, with no user id or scope in the
            // path.
            FedRequestMessage message = FedRequestMessage.createFedMessageV2WithHeader (Ixtarex.OnlinePlatform.HttpMethod.Delete, this, "/blob", credential);
            HttpResponseMessage httpResponseMessage = await request (message, ct);
            if (!httpResponseMessage.IsSuccessStatusCode)
            {
                throw throwError (httpResponseMessage);
            }
        }

        /* Backup */

        /// <summary>
        /// Get a list of all profile backups for the current user by credential.
        /// </summary>
        /// <param name="credential">Credential.</param>
        /// <param name="name">Name of profile.</param>
        /// <param name="startDate">Start date.</param>
        /// <param name="endDate">End date.</param>
        /// <param name="ct">CancellationToken</param>
        public async Task<List<ProfileBackup>> getBackupListByCredential(Credential credential, string name, DateTime startDate = default (DateTime), DateTime endDate = default (DateTime), CancellationToken ct = default (CancellationToken))
        {
            // Backups are listed under "/profile/{gpp user id}/{name}".
            FedRequestMessage message = FedRequestMessage.createFedMessageV2WithHeader(OnlinePlatform.HttpMethod.Get, this, "/profile/" + getGPPUserId(credential) + "/" + name, credential);
            // default(DateTime) means no bound, so either end of the range can be left open.
            if (startDate != default (DateTime))
            {
                // Sent as four-digit year, two-digit month and two-digit day with no separators.
                message.setQueryParam("start", startDate.ToString("yyyyMMdd"));
            }
            if (endDate != default (DateTime))
            {
                message.setQueryParam("end", endDate.ToString("yyyyMMdd"));
            }

            HttpResponseMessage httpResponseMessage = await request(message, ct);
            if (httpResponseMessage.IsSuccessStatusCode)
            {
                String dString = await httpResponseMessage.Content.ReadAsStringAsync();
                // JArray.Parse throws if the body is not a JSON array. An empty array gives an
                // empty list.
                JArray rawList = JArray.Parse(dString);
                // An element that is not a JSON object becomes null through "as" and reaches
                // ProfileBackup as null.
                List<ProfileBackup> backupList = rawList.Select(jd => new ProfileBackup(jd as JObject)).ToList();
                return backupList;
            }

            throw throwError(httpResponseMessage);
        }

        /// <summary>
        /// Fetches the raw JSON of one backup, identified by profile name and backup id, for the
        /// given credential.
        /// </summary>
        public async Task<JObject> getBackup (Credential credential, string profileName, string backupId, CancellationToken ct = default (CancellationToken))
        {
            FedRequestMessage message = FedRequestMessage.createFedMessageV2WithHeader (OnlinePlatform.HttpMethod.Get, this, "/profile/" + getGPPUserId (credential) + "/" + profileName + "/" + backupId, credential);
            HttpResponseMessage httpResponseMessage = await request(message, ct);
            if (httpResponseMessage.IsSuccessStatusCode)
            {
                String dString = await httpResponseMessage.Content.ReadAsStringAsync();
                // A successful response with an empty body falls through to throwError, so callers
                // get an exception instead of null.
                if (!string.IsNullOrEmpty(dString))
                {
                    return JObject.Parse(dString);
                }
            }
            throw throwError(httpResponseMessage);
        }
    }
}
