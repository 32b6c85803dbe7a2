using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.OnlinePlatform {
    /// <summary>
    /// Watches the session's alert stream and raises AlertReceived once for each alert read. An
    /// instance watches only once, because listenTask is never cleared and the token source is
    /// never replaced.
    /// </summary>
    public class AlertListener : IDisposable {
        private EventHandler<Alert> alertReceived;
        /// <summary>
        /// The alerts read while no one listened (the stream may bring the queued ones before its
        /// starter subscribes); the first handler gets them.
        /// </summary>
        private readonly List<Alert> unheard = new List<Alert>();
        private Session session;
        private CancellationTokenSource cancellationSource = new CancellationTokenSource();
        private Task listenTask;

        private CancellationToken cancellationToken => cancellationSource.Token;

        /// <summary>
        /// The type of the alerts OnStart listens to.
        /// </summary>
        public AlertType alertType;

        /// <summary>
        /// Occurs when a new alert is received.
        /// </summary>
        public event EventHandler<Alert> AlertReceived {
            add {
                List<Alert> earlier;
                lock(unheard) {
                    alertReceived += value;
                    earlier = new List<Alert>(unheard);
                    unheard.Clear();
                }
                foreach(var alert in earlier) {
                    value(this, alert);
                }
            }
            remove {
                alertReceived -= value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AlertListener"/> class for the specified session.
        /// </summary>
        /// <param name="session">Session owning the alert stream.</param>
        public AlertListener(Session session) {
            this.session = session;
        }

        /// <summary>
        /// Cancels the currently pending continuation of the alert stream.
        /// </summary>
        public void Dispose() {
            // Listen also calls this on any error, so it may run more than once. Cancelling an
            // already cancelled source has no further effect.
            cancellationSource.Cancel();
        }

        /// <summary>
        /// Stops the watch of the alert stream: no more alerts are read from it.
        /// </summary>
        public void StopListening() {
            cancellationSource.Cancel();
        }

        /// <summary>
        /// Starts the watch of the alert stream.
        /// </summary>
        public void StartListening() {
            StartListening(new Credential[0], new AlertType[0]);
        }

        /// <summary>
        /// Starts the watch of the alert stream for the listener's alert type.
        /// </summary>
        public void OnStart() {
            StartListening(new[] { alertType });
        }

        /// <summary>
        /// Starts the watch of the alert stream filtered by type.
        /// </summary>
        /// <param name="alertType">The type to receive.</param>
        /// <exception cref="InvalidOperationException">The alert stream was already being watched.</exception>
        public void StartListening(IEnumerable<AlertType> alertType) {
            StartListening(new Credential[0], alertType);
        }

        /// <summary>
        /// Starts the watch of the alert stream filtered by target.
        /// </summary>
        /// <param name="targets">The remote users sending the alert.</param>
        public void StartListening(IEnumerable<Credential> targets) {
            StartListening(targets, new AlertType[0]);
        }

        /// <summary>
        /// Starts the watch of the alert stream by filtering by type and target.
        /// </summary>
        /// <param name="targets">The remote users sending the alert.</param>
        /// <param name="types">The type of the alert to receive.</param>
        public void StartListening(IEnumerable<Credential> targets, IEnumerable<AlertType> types) {
            // A second call throws even after the first stream has ended or failed.
            if (listenTask != null) {
                throw new InvalidOperationException("The alert stream is already being watched.");
            }

            // The task is stored but never awaited. Listen catches every exception itself, so no
            // failure reaches the caller.
            listenTask = Listen(targets, types, cancellationToken);
        }

        private async Task Listen(IEnumerable<Credential> targets, IEnumerable<AlertType> types, CancellationToken ct) {
            StreamReader streamReader = null;
            try {
                var response = await MessagingApi.GetAlert(session, types, targets, ct);

                using(var content = await response.Content.ReadAsStreamAsync(ct)) {
                    streamReader = new StreamReader(content);
                    // Reads one alert per pass. If the stream ends after trailing blank lines,
                    // ReadAlert throws EndOfStreamException, which lands in the catch below.
                    while(!streamReader.EndOfStream) {
                        var alert = await ReadAlert(streamReader, ct);
                        OnAlertReceived(alert);
                    }
                    // Cleared after a normal end so the catch block does not dispose the reader a
                    // second time.
                    streamReader = null;
                }
            } catch(Exception e) {
                // Logged through the Log facade, which release builds keep, so the end of the watch
                // is seen there too; a stop asked for through the token is not an error.
                if(!ct.IsCancellationRequested) {
                    Log.Warning("AlertListener stopped listening: " + e.Message, "Online", exception: e);
                }
                if(streamReader != null) {
                    streamReader.Dispose();
                }
                // Any error, cancellation included, ends the watch for good.
                Dispose();
            }
        }

        /// <summary>
        /// Raises the AlertReceived event.
        /// </summary>
        /// <param name="alert">Alert that was received.</param>
        protected virtual void OnAlertReceived(Alert alert) {
            // Null alerts are dropped instead of raised; one read before any handler is kept for the first.
            EventHandler<Alert> handler;
            lock(unheard) {
                handler = alertReceived;
                if(handler == null && alert != null) {
                    unheard.Add(alert);
                }
            }
            if(handler != null && alert != null) {
                handler(this, alert);
            }
        }

        /// <summary>
        /// Skips empty and whitespace-only lines, then parses the first non-empty line as one JSON
        /// object. A stream that ends first throws EndOfStreamException.
        /// </summary>
        private async Task<Alert> ReadAlert(StreamReader streamReader, CancellationToken ct) {
            string line;
            do {
                line = await streamReader.ReadLineAsyncD(ct);
                if(line == null) {
                    throw new EndOfStreamException();
                }
                line = line.Trim();
            } while(line.Length == 0);

            // Valid JSON that is not an object, such as an array, makes this cast throw
            // InvalidCastException. A JSON null literal yields null.
            var alertData = (JObject) JsonConvert.DeserializeObject(line);
            return new Alert(alertData);
        }
    }
}
