using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.IO;

namespace Ixtarex.Util
{
    public class MoreWebClient
    {
        /// <summary>
        /// Bytes requested per read. The handler receives at most this many at a time.
        /// </summary>
        const int BUFFER_SIZE = 1024;

        private ManualResetEvent allDone;

        // Asyncwise finished request
        private async void RespCallback(IAsyncResult asynchronousResult)
        {
            // AsyncState is the handler that was passed to BeginGetResponse.
            var response = (HttpWebResponse)((RequestHandler)asynchronousResult.AsyncState).Request.EndGetResponse(asynchronousResult);

            ((RequestHandler)asynchronousResult.AsyncState).RequestStarted(response);

            using (var s = response.GetResponseStream()) {
                byte[] buffer = new byte[BUFFER_SIZE];


                while (true) {
                    var bytesRead = await s.ReadAsync(buffer, 0, BUFFER_SIZE);
                    ((RequestHandler)asynchronousResult.AsyncState).DataReceived(bytesRead, buffer);
                    if (bytesRead == 0)
                        break;
                }
            }

            ((RequestHandler)asynchronousResult.AsyncState).RequestEnded();
        }


        public class Parameters : Dictionary<string, string>
        {
            public Parameters() : base() { }
            public Parameters(Dictionary<string, string> dict) : base(dict) { }

            public string EncodedString { 
                get {
                    //http://stackoverflow.com/questions/1332419/how-to-add-a-dictionary-to-a-url-query-string
                    return String.Join("&", this.Select(x => x.Key + "=" + x.Value));
                } 
            }

        }

        public async Task<string> GetStringAsync(string url, RequestHandler requestHandler) {
            var response = "";

            await Task.Factory.StartNew(() => {
                var task = GetStringAsync(url, requestHandler);
                task.Wait();
                response = task.Result;
            });

            return response;
        }

        public async Task<string> PostStringAsync(string url, POSTRequestHandler requestHandler) {
            var response = "";

            await Task.Factory.StartNew(() => {
                var task = PostStringAsync(url, requestHandler);
                task.Wait();
                response = task.Result;
            });

            return response;
        }


        public void DownloadFile(FileRequestHandler downloadedFile)
        {
            var request = (HttpWebRequest)WebRequest.Create(downloadedFile.RemotePath);
            downloadedFile.Request = request;

            // Start an asynchronous request to a web resource
            request.BeginGetResponse(new AsyncCallback(this.RespCallback), downloadedFile);

            // If the token is already cancelled, Register runs the callback at once and the
            // request is aborted.
            downloadedFile.CancellationToken.Token.Register(() => request.Abort(), useSynchronizationContext: false);
        }


        public class RequestCancelledException : Exception
        {
            public RequestCancelledException()
                : base() { }

            public RequestCancelledException(string message)
                : base(message) { }

            public RequestCancelledException(string message, Exception inner)
                : base(message, inner) { }
        }

        /// <summary>
        /// AsyncState must be a POSTRequestHandler whose Request is already set.
        /// </summary>
        private async void RequestCallback(IAsyncResult asynchronousResult)
        {
            var postRequestHandler = (POSTRequestHandler)asynchronousResult.AsyncState;

            HttpWebRequest request = postRequestHandler.Request;
            Stream postStream = null;

            // Load the post data into the request stream
            try {

                postStream = request.EndGetRequestStream(asynchronousResult);
                await postStream.WriteAsync(postRequestHandler.RequestData, 0, postRequestHandler.RequestData.Length);
                // The request body must be closed before the response is requested.
                postStream.Close();

                // Perform the main request async
                request.BeginGetResponse(new AsyncCallback(this.RespCallback), postRequestHandler);
            }
            catch (RequestCancelledException)
            {

            }
            catch (Exception ex)
            {
                // The error is kept on the handler, because an exception thrown from an async void
                // method cannot be observed by a caller.
                postRequestHandler.Exception = ex;
            }
        }
    }
}
