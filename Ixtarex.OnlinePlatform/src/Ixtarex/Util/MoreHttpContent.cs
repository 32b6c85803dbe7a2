using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Util {
    /// <summary>
    /// Contains extension methods for HttpContent.
    /// </summary>
    public static class MoreHttpContent
    {
        /// <summary>
        /// Asynchronously reads the content as a stream.
        /// </summary>
        /// <param name="httpContent">The HTTP content to read.</param>
        /// <param name="ct">Cancellation token to abort the execution.</param>
        public static async Task<Stream> ReadAsStreamAsync(this HttpContent httpContent, CancellationToken ct)
        {
            // Cancellation is only checked before and after the read.
            // HttpContent.ReadAsStreamAsync takes no token here, so a read already in progress is
            // not interrupted.
            ct.ThrowIfCancellationRequested();
            var content = await httpContent.ReadAsStreamAsync();
            ct.ThrowIfCancellationRequested();
            return content;
        }
    }
}
