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
            // A failure (an error status, an abort) is kept on the handler, and the handler's
            // ExceptionReceived closes what it opened; allDone is set either way.
            try {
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
            catch (WebException ex) when (asynchronousResult.AsyncState is FileRequestHandler file &&
                (ex.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.RequestedRangeNotSatisfiable) {
                // A resumed download whose local file is already whole, or longer, is refused:
                // the file is downloaded anew.
                File.Delete(file.LocalPath);
                DownloadFile(file);
            }
            catch (Exception ex) {
                ((RequestHandler)asynchronousResult.AsyncState).Exception = ex;
                ((RequestHandler)asynchronousResult.AsyncState).ExceptionReceived();
            }
            finally {
                allDone.Set();
            }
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
                var task = GetString(url, requestHandler);
                task.Wait();
                response = task.Result;
            });

            return response;
        }

        public async Task<string> PostStringAsync(string url, POSTRequestHandler requestHandler) {
            var response = "";

            await Task.Factory.StartNew(() => {
                var task = PostString(url, requestHandler);
                task.Wait();
                response = task.Result;
            });

            return response;
        }


        /// <summary>
        /// GETs url; the task gives the body as text once the whole response has arrived. One
        /// request at a time per client.
        /// </summary>
        public Task<string> GetString(string url, RequestHandler requestHandler)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            requestHandler.Request = request;
            allDone = new ManualResetEvent(false);

            request.BeginGetResponse(new AsyncCallback(this.RespCallback), requestHandler);

            return WhenDone(requestHandler);
        }

        /// <summary>
        /// POSTs the handler's Parameters form-encoded to url; the task gives the response body.
        /// </summary>
        public Task<string> PostString(string url, POSTRequestHandler requestHandler)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            requestHandler.Request = request;
            allDone = new ManualResetEvent(false);

            request.BeginGetRequestStream(new AsyncCallback(this.RequestCallback), requestHandler);

            return WhenDone(requestHandler);
        }

        /// <summary>
        /// Ends with the response text, or with the error kept on the handler.
        /// </summary>
        private Task<string> WhenDone(RequestHandler requestHandler)
        {
            var done = allDone;

            return Task.Run(() => {
                done.WaitOne();
                if (requestHandler.Exception != null)
                    throw requestHandler.Exception;
                return requestHandler.Response;
            });
        }

        /// <summary>
        /// Downloads RemotePath to LocalPath. A shorter file already at LocalPath is resumed: only
        /// the bytes past its end are requested and appended; a whole or longer one is replaced.
        /// </summary>
        public void DownloadFile(FileRequestHandler downloadedFile)
        {
            var request = (HttpWebRequest)WebRequest.Create(downloadedFile.RemotePath);
            downloadedFile.Request = request;
            allDone = new ManualResetEvent(false);
            if (File.Exists(downloadedFile.LocalPath))
                request.AddRange(new FileInfo(downloadedFile.LocalPath).Length);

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
                allDone.Set();
            }
        }
    }
}
