using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Net;

namespace Ixtarex.Util
{
    // Class in charge of keeping track of data received for a stream
    public class RequestHandler
    {
        public CancellationTokenSource CancellationToken { get; protected set; }
        public HttpWebRequest Request { get; set; }

        /// <summary>
        /// responseBuilder is created only in RequestStarted, so reading Response earlier throws
        /// NullReferenceException.
        /// </summary>
        public string Response { get { return responseBuilder.ToString(); } }
        public Exception Exception { get { return exception; } set { exception = value; } }

        private Exception exception;
        private HttpWebResponse response;
        private StringBuilder responseBuilder;
        private Decoder decoder;

        /// <summary>
        /// Without a source passed in, the handler owns a new one. A shared source lets one Cancel
        /// stop several requests.
        /// </summary>
        public RequestHandler(CancellationTokenSource cancellationToken = null)
        {
            if (cancellationToken == null)
                CancellationToken = new CancellationTokenSource();
            else
                CancellationToken = cancellationToken;
        }

        public void Cancel()
        {
            CancellationToken.Cancel();
        }

        // called by the library on web request started
        public virtual void RequestStarted(HttpWebResponse response)
        {
            this.response = response;
            responseBuilder = new StringBuilder();
            decoder = Encoding.UTF8.GetDecoder();
        }

        // called by the library on data receival
        public virtual void DataReceived(int bytesRead, byte[] data)
        {
            // Only the first bytesRead bytes of the buffer hold data from this read. The decoder
            // keeps the start of a character that the read cut, for the next read.
            var chars = new char[decoder.GetCharCount(data, 0, bytesRead)];
            decoder.GetChars(data, 0, bytesRead, chars, 0);
            responseBuilder.Append(chars);
        }


        protected internal virtual void ExceptionReceived()
        {
        }
        public virtual void RequestEnded()
        {

        }


        /// <summary>
        /// Disposes only the HTTP response. Subclasses close their own streams.
        /// </summary>
        protected void CloseStream()
        {
            if (response != null)
                response.Dispose();
        }
    }
}
