/*
 * Probes internet reachability with a GET request to InternetCheckUrl and treats any success
 * status as online. WebException and HttpRequestException become false, while other exceptions,
 * such as a timeout's TaskCanceledException, reach the caller.
 */
using System.Net;
using System.Threading;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ixtarex.Util
{
    public static class NetworkUtils
    {
        /// <summary>
        /// The page whose answer counts as being online.
        /// </summary>
        public static string InternetCheckUrl { get; set; } = "https://www.google.com";

        public static async Task<bool> ConnectedToInternetAsync()
        {
            using (CancellationTokenSource cts = new CancellationTokenSource())
            {
                try
                {
                    using HttpClient client = new HttpClient();
                    string url = InternetCheckUrl;

                    // ResponseHeadersRead returns as soon as the headers arrive, without buffering
                    // the body. Redirects are followed, so the final status decides the result:
                    // 200 gives true, and 404 or 503 give false.
                    using (var response =
                        await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cts.Token).ConfigureAwait(false)) 
                        return response.IsSuccessStatusCode; // error when exception
                    
                }
                catch (WebException)
                {
                    return false;
                }
                catch (HttpRequestException)
                {
                    return false;
                }
                finally
                {
                    cts.Cancel();
                }
            }
        }
    }
}
