using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.OnlinePlatform
{
    public partial class StorageService
    {
        /// <summary>
        /// Sends a storage request; the reply comes back as it is.
        /// </summary>
        private async Task<HttpResponseMessage> request(FedRequestMessage message, CancellationToken ct)
        {
            return (await SendAsync(message, ct)).HttpResponseMessage;
        }

        /// <summary>
        /// A request to path for the credential (the session's when null): the field travels as
        /// a form field with its value, the scope, visibility ("v") and expiration ("x") in the
        /// query, and the operation as "op" unless it is Set.
        /// </summary>
        private Task<HttpResponseMessage> request(System.Net.Http.HttpMethod method, string path, string field, string value, string scope,
            Credential? credential, StorageApi.Visibility? visibility, int? expiration, StorageApi.Operation operation, CancellationToken ct)
        {
            var message = FedRequestMessage.createFedMessageV2WithHeader(method, this, path, credential ?? Auth.getCredential());
            if (field != null)
            {
                message.AddField(field, value);
            }
            if (operation != StorageApi.Operation.Set)
            {
                message.AddField("op", operation.ToString());
            }
            if (scope != null)
            {
                message.setQueryParam("scope", scope);
            }
            if (visibility.HasValue)
            {
                message.setQueryParam("v", visibility.Value.ToString().ToLowerInvariant());
            }
            if (expiration.HasValue)
            {
                message.setQueryParam("x", expiration.Value);
            }
            return request(message, ct);
        }

        /// <summary>
        /// The exception for a failed storage reply: its status, reason and body.
        /// </summary>
        private static Exception throwError(HttpResponseMessage response)
        {
            var body = response.Content == null ? null : response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            return new RequestException(response.StatusCode, response.ReasonPhrase, body);
        }
    }
}
