/*
 * Runs an HttpListener on one prefix built from scheme, host and port, and passes each incoming
 * request to a fixed list of handlers. Start launches an async accept loop that ends when its
 * token is cancelled or the stopped listener throws. Each request is handled by a separate async
 * void call that is not awaited, so requests can overlap. Stop cancels the loop and stops the
 * listener, and Dispose also closes it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;

namespace Ixtarex.Engine.LocalAnubis
{
    public class HTTPServer : IDisposable
    {
        private HttpListener httpListener;
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Copied from the caller's sequence in the constructor, so later changes to that sequence
        /// do not matter.
        /// </summary>
        private readonly List<HTTPServerMessageHandler> messageHandlers;
        private bool disposedValue;

        public bool Started { get; internal set; } = false;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public HTTPServer(HTTPServerMessageHandler messageHandler, int portNumber, string prefix = "localhost", string scheme = "http")
            : this(new[] { messageHandler }, portNumber, prefix, scheme)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public HTTPServer(IEnumerable<HTTPServerMessageHandler> messageHandlers, int portNumber, string prefix = "localhost", string scheme = "http")
        {
            this.messageHandlers = new List<HTTPServerMessageHandler>(messageHandlers);
            this.httpListener = new HttpListener();
            this.httpListener.Prefixes.Add(string.Format("{0}://{1}:{2}/", scheme, prefix, portNumber));
        }

        public void Start()
        {
            // Returning early keeps a second Start from creating another token and loop.
            if (Started)
            {
                return;
            }
            cancellationTokenSource = new CancellationTokenSource();
            httpListener.Start();
            Started = true;
            // Listen returns at its first await, so Start does not block.
            Listen(cancellationTokenSource.Token);
        }

        /// <summary>
        /// Hands each request to the handlers, in order, while the server runs; a handler that
        /// fails answers 500.
        /// </summary>
        private async void Listen(CancellationToken cancellationToken)
        {
            // Cancellation is checked only between requests. A pending GetContextAsync ends
            // instead when Stop stops the listener and it throws.
            while (!cancellationToken.IsCancellationRequested)
            {
                HttpListenerContext context;
                try
                {
                    context = await httpListener.GetContextAsync();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    // These exceptions come from a stopped or closed listener and end the loop
                    // quietly. Any other exception is not caught here.
                    return;
                }
                // Not awaited, so the next accept starts while this request is still being
                // handled.
                Handle(context, cancellationToken);
            }
        }

        /// <summary>
        /// Each handler runs on every request in list order, and each is awaited before the next. A
        /// throw skips the remaining handlers.
        /// </summary>
        private async void Handle(HttpListenerContext context, CancellationToken cancellationToken)
        {
            try
            {
                foreach (var messageHandler in messageHandlers)
                {
                    await messageHandler.HandleMessage(context, cancellationToken);
                }
            }
            catch (Exception e)
            {
                Log.Error("HTTP request " + context.Request.Url + " failed: " + e.Message, exception: e);
                try
                {
                    // Setting StatusCode throws InvalidOperationException once headers have been
                    // sent. That exception is swallowed so the finally block still closes the
                    // response.
                    context.Response.StatusCode = 500;
                }
                catch (InvalidOperationException)
                {
                }
            }
            finally
            {
                // Runs on both success and failure, so every accepted request gets its response
                // closed.
                context.Response.Close();
            }
        }

        public void Stop()
        {
            // Does nothing unless started. Stopping the listener makes the pending GetContextAsync
            // throw, which ends Listen.
            if (!Started)
            {
                return;
            }
            cancellationTokenSource.Cancel();
            httpListener.Stop();
            Started = false;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Stop comes before Close, and Close also runs when the server was never
                    // started.
                    Stop();
                    httpListener.Close();
                    if (cancellationTokenSource != null)
                    {
                        cancellationTokenSource.Dispose();
                    }
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }
    }
}
