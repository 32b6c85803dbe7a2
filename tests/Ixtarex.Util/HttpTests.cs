/*
 * Runs MoreWebClient against a local HttpListener that each test instance starts on a free
 * loopback port. Serve answers requests on a background task until Dispose closes the listener.
 * The tests cover text decoding across read boundaries, form-encoded POST, an error status
 * reaching both the task and the handler, resuming or replacing a partly downloaded file, and the
 * connectivity check against a settable URL.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Ixtarex.Util;
using Xunit;

namespace Tests.Util
{
    /// <summary>
    /// Runs against a local HttpListener on 127.0.0.1: /text answers Text, /echo sends back the
    /// request body, /file serves 1000 bytes and honours "Range: bytes=N-" (416 from the end on).
    /// </summary>
    public class HttpTests : IDisposable
    {
        // Two-byte characters after one byte: a read of 1,024 bytes ends inside one.
        static readonly string Text = "a" + new string('é', 1000);
        /// <summary>
        /// Byte i is i mod 251 (byte 300 is 49), so the pattern does not line up with power-of-two
        /// buffer sizes. The local files in the download test use the same pattern, so their prefix
        /// matches the served data.
        /// </summary>
        static readonly byte[] File1000 = Enumerable.Range(0, 1000).Select(i => (byte)(i % 251)).ToArray();

        readonly HttpListener listener = new HttpListener();
        readonly string root;

        public HttpTests()
        {
            // Binding port 0 lets the system choose a free port; the probe is stopped at once so
            // the listener can take that port, and root carries it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            root = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(root);
            listener.Start();
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContextAsync throws once the listener is closed, which ends the loop.
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }

                var request = context.Request;
                var response = context.Response;
                byte[] body;

                if (request.Url.AbsolutePath == "/echo")
                {
                    using (var reader = new StreamReader(request.InputStream))
                        body = Encoding.UTF8.GetBytes(request.HttpMethod + " " + reader.ReadToEnd());
                }
                else if (request.Url.AbsolutePath == "/file")
                {
                    var range = request.Headers["Range"];
                    // Takes N from "bytes=N-". For example, "bytes=400-" gives from = 400, a 206
                    // with "bytes 400-999/1000" and the last 600 bytes. From 1000 on, the status
                    // is 416 and the body is empty, because Skip goes past the end.
                    var from = range == null ? 0 : int.Parse(range.Substring("bytes=".Length).TrimEnd('-'));
                    if (from >= File1000.Length)
                        response.StatusCode = 416;
                    else if (range != null)
                    {
                        response.StatusCode = 206;
                        response.AddHeader("Content-Range", "bytes " + from + "-999/1000");
                    }
                    body = File1000.Skip(from).ToArray();
                }
                else if (request.Url.AbsolutePath == "/text")
                    body = Encoding.UTF8.GetBytes(Text);
                else
                {
                    response.StatusCode = 404;
                    body = new byte[0];
                }

                // The content length is set before writing so that the body is sent with a fixed
                // length; Close ends the response so the client's read completes.
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
                response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        [Fact]
        public async Task GetStringGivesTheBody()
        {
            // Text encodes to 1 + 2 × 1000 = 2001 bytes; getting the whole string back equal shows
            // the client joins multi-byte characters split between reads.
            var text = await new MoreWebClient().GetStringAsync(root + "text", new RequestHandler());

            Assert.Equal(Text, text);
        }

        [Fact]
        public async Task PostStringSendsTheParametersFormEncoded()
        {
            var handler = new POSTRequestHandler { Parameters = new MoreWebClient.Parameters { { "a", "1" }, { "b", "2" } } };

            var text = await new MoreWebClient().PostStringAsync(root + "echo", handler);

            Assert.Equal("POST a=1&b=2", text);
        }

        [Fact]
        public async Task ErrorStatusFailsTheTaskAndKeepsTheErrorOnTheHandler()
        {
            var handler = new RequestHandler();

            // GetString must fail for the 404 path, and afterwards the handler's Exception is
            // expected to be a WebException.
            await Assert.ThrowsAnyAsync<Exception>(() => new MoreWebClient().GetString(root + "missing", handler));
            Assert.IsType<WebException>(handler.Exception);
        }

        /// <summary>
        /// With 400 local bytes the client asks for the rest, gets 600 bytes in a 206, and
        /// TotalSize is 600. With 1,200 local bytes the range starts past the end, the server
        /// answers 416, and the file is expected to be fetched whole, so TotalSize is 1000. In both
        /// cases DownloadedSize ends at 1000 and the file equals the served one.
        /// </summary>
        [Theory]
        [InlineData(400, 600)]
        [InlineData(1200, 1000)]
        public async Task DownloadResumesAPartialFileAndReplacesALongerOne(int localLength, int totalSize)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bin");
            File.WriteAllBytes(path, Enumerable.Range(0, localLength).Select(i => (byte)(i % 251)).ToArray());
            try
            {
                var handler = new FileRequestHandler();
                var ended = new TaskCompletionSource<bool>();
                // DownloadFile is not awaited; completion is seen through DownloadEnded, with a
                // ten-second limit.
                handler.DownloadEnded += (sender, e) => ended.TrySetResult(true);
                handler.Init(root + "file", path, "file");

                new MoreWebClient().DownloadFile(handler);
                await ended.Task.WaitAsync(TimeSpan.FromSeconds(10));

                Assert.Equal(File1000, File.ReadAllBytes(path));
                Assert.Equal(1000, handler.DownloadedSize);
                Assert.Equal(totalSize, handler.TotalSize);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public async Task ConnectivityFollowsTheCheckedPage()
        {
            // InternetCheckUrl is static, so its earlier value is restored in finally for other
            // tests.
            var saved = NetworkUtils.InternetCheckUrl;
            try
            {
                NetworkUtils.InternetCheckUrl = root + "text";
                Assert.True(await NetworkUtils.ConnectedToInternetAsync());

                NetworkUtils.InternetCheckUrl = root + "missing";
                Assert.False(await NetworkUtils.ConnectedToInternetAsync());
            }
            finally
            {
                NetworkUtils.InternetCheckUrl = saved;
            }
        }
    }
}
