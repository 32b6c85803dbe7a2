/*
 * Serves lobby requests over BaseServer's connection handling and reshapes the Lobby's answers for
 * the client. DoRequest pings the lobby first for "connectGame" and sends every request, whatever
 * its name, to the lobby through ConnectGameCommand. It then edits the response: when "ymmNeeded"
 * is true it adds the active room, player data and default matching parameters, and a start-time
 * server message becomes an HTML script block. Exceptions there become OnError's response, and a
 * null request gets HandleFailure's error object. Game configs are cached per room type; Stop
 * closes the lobby, and a closed connection closes the player's room.
 */
using System;
using System.Net.Sockets;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Xml.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.Util;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Sequence = Ixtarex.Sequences.Sequence;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using System.Net;

namespace Ixtarex.Engine.LocalAnubis
{
	public class Controller : BaseServer
	{
		private string _ServerName;

		private Lobby _Lobby;

		/// <summary>
		/// DoRequest sends every lobby call through this one instance, which the constructor
		/// creates.
		/// </summary>
		private NonConcurrentTask<JObject> connectGameTask;

		protected override string ServerName {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
			}
		}

        protected Lobby Lobby {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _Lobby = value;
            }
		}

        /// <summary>
        /// The controller of a lobby: it answers for the lobby and gives its rooms their game config.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Controller(Session session, IPAddress host, int port, int backlog, Lobby lobby)
            : base(session, host, port, backlog) {
            Lobby = lobby;
            connectGameTask = new NonConcurrentTask<JObject>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<JObject> ConnectGameCommand(JObject request, ConnectionContext connectionContext, CancellationToken ct) {
            return await connectGameTask.Start(ct, async ct2 => {

                var response = await _Lobby.DoConnectGame(request, ct2);

                return response;
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async void Stop() {
            // Because Stop is async void, it returns to its caller at the first await, so the
            // lobby may still be closing when Stop returns. Failures go to OnError instead of to
            // the caller.
            try {
                base.Stop();
                if (_Lobby != null) await _Lobby.Close();
            } catch (Exception e) {
                await OnError(e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task<JObject> DoRequest(JObject request, ConnectionContext connectionContext, CancellationToken ct) {
            JObject response = null;
            // A null request still gets a response object: HandleFailure fills in the message name
            // and, for version -1 clients, the short and debug messages.
            if (request == null) {
                response = await HandleFailure(-1, "Impossible de vous connecter.", new JObject{
                    {"message", "Un problème de connexion est survenu, veuillez réessayer."},
                    {"errorStatus", JObject.Parse("{\"props\": {\"errorCode\": -1 }}")},
                }, request, connectionContext, ct);
            } else {
                try {
                    var serverMessageJsonHtml = string.Empty;
                    // Captures the text of the first <p class="server-message">…</p>,
                    // case-insensitively and within one line; for <p
                    // class="server-message">Go</p>, group 1 is "Go".
                    var regex = new Regex(@"<p class=""server-message"">(.*?)</p>", RegexOptions.IgnoreCase);
                    switch (request.Value<string>("messageName")) {
                        case "connectGame":
                            if (_Lobby != null) {
                                await _Lobby.DoPing(ct);
                                // Placeholders: {0} is the element id, {1} the data-type and {2}
                                // the message. The template is used only in the
                                // serverMessageForStart step below. A message name not listed here
                                // leaves the template empty, and formatting an empty template
                                // gives an empty string.
                                serverMessageJsonHtml = "<script type=\"application/json\" id=\"{0}\" data-type=\"{1}\">{2}</script>";
                            }
                            break;
                        case "queryMaintenance":
                        case "closeToZNews":
                            serverMessageJsonHtml = "<script type=\"application/json\" id=\"{0}CommandResult\" data-type=\"{1}\">{2}</script>";
                            break;
                    }
                    response = await ConnectGameCommand(request, connectionContext, ct);

                    if (_Lobby != null) {
                        JProperty serverMessage;
                        Match matches;
                        if (response.TryGetValue("ymmNeeded", out var ymmNeeded) && (bool)ymmNeeded) {
                            if ((serverMessage = response.Property("serverMessage")) != null) {
                                matches = regex.Match(serverMessage.Value.Value<string>());
                                // A server message holding the server-message paragraph is dropped
                                // from the response; one without it is kept as it is.
                                if (matches.Success) {
                                    response.Remove("serverMessage");
                                }
                            } else {
                                response["serverMessageJsonHtml"] = string.Empty;
                            }

                            // Parsing the serialized JSON builds new objects, so later edits to
                            // the response cannot change the lobby's room, and the room's later
                            // changes do not reach this response.
                            response["activeRoom"] = JObject.Parse(_Lobby.ActiveRoom.json.ToString());
                            response["playerData"] = JObject.Parse(_Lobby.ActiveRoom.PlayerData().ToString());

                            // Matching parameters that came back from the lobby are kept; only
                            // when none came back does a clone of the active room's matcher JSON
                            // fill in.
                            if (response["parameters"]["matchingParams"] == null) {
                                response["parameters"]["matchingParams"] = _Lobby.ActiveRoom.matcher.json.DeepClone();
                            }
                        }

                        if ((serverMessage = response.Property("serverMessageForStart")) != null) {
                            var currentGameConfig = _Lobby.CurrentGameConfig;
                            if (currentGameConfig != null) {
                                var automatchers = currentGameConfig.Automatchers;
                                if (automatchers != null) {
                                    var parameters = response.Value<JObject>("parameters");
                                    if (parameters != null) {
                                        var name = parameters.Value<string>("name");
                                        var matcher = parameters.Value<JObject>("matchingParams");

                                        // The automatcher is found by the name stored under
                                        // "Automatcher" in the matching parameters, as a property
                                        // of the game config's automatchers.
                                        if (matcher.TryGetValue("Automatcher", out var automatcher)) {
                                            var temp = automatchers.Property(automatcher.Value<string>());
                                            // Both the automatcher's configured message and the
                                            // response's start message must contain the
                                            // server-message paragraph before anything is written.
                                            matches = regex.Match(temp.Value["serverMessage"].Value<string>());
                                            if (matches.Success) {
                                                matches = regex.Match(serverMessage.Value.Value<string>());
                                                if (matches.Success) {
                                                    // A serverList other than 1 is set to 1; a missing
                                                    // serverList stays missing.
                                                    if (parameters.TryGetValue("serverList", out var serverList)
                                                        && serverList.Value<int>() != 1)
                                                        serverList.Replace(1);

                                                    // Example: for "connectGame" with the start message
                                                    // <p class="server-message">Go</p>, the result is a
                                                    // script element with id "ServerMessage", data-type
                                                    // "Go" and the full paragraph as its content.
                                                    response["serverMessageJsonHtml"] = string.Format(
                                                        serverMessageJsonHtml,
                                                        "ServerMessage",
                                                        matches.Groups[1].Value,
                                                        serverMessage.Value.Value<string>());
                                                }
                                            }
                                            // The start message is removed whenever the matching
                                            // parameters name an automatcher, whether or not the
                                            // HTML was produced.
                                            response.Remove("serverMessageForStart");
                                        }
                                    }
                                }
                            }
                        }
                    }
                } catch (Exception e) {
                    // Any failure in the lobby calls or in the editing above replaces the whole
                    // response with OnError's result.
                    response = await OnError(e, request, connectionContext, ct);
                }
            }

            return response;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override async Task OnConnectionThreadClose(ConnectionContext connectionContext, CancellationToken ct) {
            try {
                // The base close runs first; if it throws, the player's room is not closed and the
                // error goes to OnError.
                await base.OnConnectionThreadClose(connectionContext, ct);
                if (_Lobby != null) await _Lobby.ClosePlayerRoom(connectionContext.ConnectionID.ToString());
            } catch (Exception e) {
                await OnError(e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task<JObject> OnRequestException(Exception e, Socket socket, JObject request, ConnectionContext connectionContext, CancellationToken ct) {
            var response = await base.OnRequestException(e, socket, request, connectionContext, ct);
            await LogError("OnRequestException BUG", e, new JObject {
                {"request", request},
                {"response", response},
            });
            return response;
        }

        public async Task<JObject> HandleFailure(int errorCode, string errorMessage, JObject debugMsg, JObject request, ConnectionContext connectionContext, CancellationToken ct) {
            // The work runs through Task.Run with ct, so a token that is already cancelled gives a
            // cancelled task without building the message.
            return await Task.Run(() => {
                string messageName = request != null ? (string)request["messageName"] : null;
                if (debugMsg == null) debugMsg = new JObject();
                // For version -1 clients sending one of these message names, a null name included,
                // the message is rewritten for display. Example: with message "Cannot connect",
                // the short message becomes "Anubis: Cannot connect". "message" must be read for
                // this before DebugMessage replaces it, so the order of these lines matters.
                if (connectionContext.Version == -1
                    && (messageName == null
                        || messageName == "connectGame" || messageName == "closeRoom" || messageName == "move"
                        || messageName == "ping" || messageName.StartsWith("ufm"))) {

                    debugMsg["shortMessage"] = "Anubis: " + debugMsg["message"];
                    debugMsg["messageName"] = messageName;
                    debugMsg["message"] = DebugMessage(request, debugMsg);
                    debugMsg["ok"] = false;
                } else {
                    // Other clients only get the message name, which defaults to "connectGame"
                    // when the request had none.
                    if (messageName == null) {
                        debugMsg["messageName"] = "connectGame";
                    } else {
                        debugMsg["messageName"] = messageName;
                    }
                }

                // The returned object is debugMsg itself, changed in place, unless the caller
                // passed null.
                return debugMsg;
			}, ct);
		}

        /// <summary>
        /// Keyed by room type; a null type is stored under the empty string.
        /// </summary>
        private readonly ConcurrentDictionary<string, GameConfig> gameConfigs = new ConcurrentDictionary<string, GameConfig>();

        /// <summary>
        /// The game config of the room's type, asked for once a type.
        /// </summary>
        public async Task<GameConfig> RetrieveGameConfig(Room room) {
            GameConfig gameConfig;
            // The lookup and the store are separate steps, so two calls that miss at the same time
            // both fetch, and the later store is the one kept. A fetch that throws stores nothing,
            // so the next call tries again.
            if (!gameConfigs.TryGetValue(room.Type ?? string.Empty, out gameConfig)) {
                // No token is passed on, so this fetch cannot be cancelled from here;
                // GetGameConfig receives the type as it is, null included.
                gameConfig = await GameConfig.GetGameConfig(Session, room.Type, CancellationToken.None);
                gameConfigs[room.Type ?? string.Empty] = gameConfig;
            }
            return gameConfig;
        }

        /// <summary>
        /// A room whose game could not be launched is deleted: its users are told it is gone.
        /// </summary>
        public Task OnGameConfigLaunchFail(Room room) {
            Log.Error("The game of room " + room.Id + " could not be launched");
            _Lobby.DeleteRoom(room);
            return Task.CompletedTask;
        }
	}
}
