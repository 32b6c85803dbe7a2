using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Util {
    /// <summary>
    /// It contains extensions to Stream Reader that allow basic stream manipulation.
    /// </summary>
    public static class MoreStreamReader
    {
        /// <summary>
        /// Asynchronously read all the content of the current stream and returns them as a string.
        /// </summary>
        /// <param name="reader">The stream reader.</param>
        /// <param name="ct">Cancellation token to abort the execution.</param>
        public static async Task<string> ReadToEndAsyncD(this StreamReader reader, CancellationToken ct)
        {
            // The token is observed only around the read. StreamReader.ReadToEndAsync takes no
            // token, so a cancel during the read only surfaces once the whole content has been
            // read.
            ct.ThrowIfCancellationRequested();
            var content = await reader.ReadToEndAsync();
            ct.ThrowIfCancellationRequested();
            return content;
        }

        /// <summary>
        /// Asynchronously reads one line; null at the end of the stream.
        /// </summary>
        /// <param name="reader">The stream reader.</param>
        /// <param name="ct">Cancellation token to abort the wait.</param>
        public static async Task<string> ReadLineAsyncD(this StreamReader reader, CancellationToken ct)
        {
            // Unlike ReadToEndAsyncD the wait itself is cancelled, since a long-lived stream may
            // send nothing for a long time.
            ct.ThrowIfCancellationRequested();
            return await reader.ReadLineAsync(ct);
        }
    }
}
