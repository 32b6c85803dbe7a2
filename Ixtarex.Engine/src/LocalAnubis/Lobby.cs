/*
 * Manages rooms on the lobby side. A periodic Update pass launches rooms that are ready or whose
 * request changed, and deletes started rooms that are ready but can no longer be joined. To launch
 * a room, it informs players where needed, asks the controller for a game config and then acts on
 * the config's server type: clients host, a shared round server starts the game, or a launcher at
 * the room's join address runs a server for each player IP. Deleting a room sends each gamer a
 * RoomDestroyed error, after which DeleteRoomUser removes them and tells the control connections.
 * Changes to rooms and connections are made under ConnectionLocker.
 */
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using Ixtarex.Logs;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine.LocalAnubis
{
    public partial class Lobby : BaseServer
    {
        /// <summary>
        /// Write-only. The lobby keeps a reference to the list it is given, so Update sees rooms
        /// that other code adds to or removes from that same list.
        /// </summary>
        public List<Room> Rooms { set { _rooms = value; } }
        protected override string ServerName { set { } }
		public Controller Controller { set { _controller = value; } }

		List<Room> _rooms;

        protected readonly string RoomIdPrefix;
		protected readonly string DefaultRoomName;

		protected readonly string TeamRoomIdPrefix;
		protected readonly string DefaultTeamRoomName;

		string _teamServerAddress;

		Controller _controller;

        protected TimeSpan WaitForTeamLeaderInterval;
		protected TimeSpan PostLaunchUserTimeout;

		[MethodImpl(MethodImplOptions.NoInlining)]
        public override void Start()
        {
            base.Start();
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public override void Stop()
        {
            base.Stop();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Update()
		{
			// By operator precedence this reads as (not started and ready) or request changed, so
			// a room whose request changed is picked whether or not it has started.
			foreach (var room in _rooms.FindAll(er => !er.Started && er.IsReady() || er.HasRequestChanged))
            {
                LaunchRoom(room);
                // Cleared once LaunchRoom hands control back, which happens at its first await.
                room.HasRequestChanged = false;
            }
			// Started rooms that are ready but no longer joinable are deleted. DeleteRoom removes
			// them from _rooms without disturbing this loop, because FindAll returns a new list.
			foreach(var room in _rooms.FindAll(er => er.Started && er.IsReady() && !er.CanJoin()))
			{
				DeleteRoom(room);
			}
		}

		/// <summary>
		/// Immediately deletes a room when at least one user has left, or any user has timed out on ready, or the room has error
		/// </summary> 
		/// <param name="exceptRequester">When not null, exclude this user from full room forced deletion. This is in case when we've deleted the room from within the delete method itself</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DeleteRoom(Room room, BaseServer.ConnectionContext exceptRequester = null)
		{
			lock(ConnectionLocker)
			{
				Log.Debug("Deleting room " + room.Id);
				_rooms.Remove(room);
				List<RoomUser> affectedUsers; 
				if (exceptRequester == null)
				{
					affectedUsers = room.GetCurrentGamers();
				}
				else
				{
					affectedUsers = room.GetCurrentGamersExcept(exceptRequester.RoomUser);
				}
				foreach (var u in affectedUsers)
				{
					// Stays null for users without a connection, so no follow-up removal runs for
					// them after sending.
					BaseServer.ConnectionContext.AfterSendActionDelegate action = null;
					var context = u.CurrentConnection;
					if (context == null)
					{
						//we simply have to delete the user's socket because he might be inactive in another way we don't have context to connect to. without the socket it will allow the user to rejoin
						if (u.CapableIncomingTransports.ContainsKey(TransportType.Http))
						{
							u.CapableIncomingTransports.Remove(TransportType.Http);
						}
						if(u.CapableIncomingTransports.ContainsKey(TransportType.JsonRpc))
						{
							u.CapableIncomingTransports.Remove(TransportType.JsonRpc);
						}
					}
					else
					{
						// The user is removed only after the message has gone out, so the
						// RoomDestroyed error is sent before the user's room membership is
						// dropped.
						action = delegate(BaseServer.ConnectionContext c)
						{
							DeleteRoomUser(c);
						};
					}
					
					var messageJson = new JObject();
					// The result of Trigger chooses the envelope: true marks the message as a
					// request, false as a response.
					messageJson["type"] = u.Trigger(RoomUser.RoomDestroyedTrigger) ? "request" : "response";
					var body = new JObject();
					body["result"] = "error";
					var error = new JObject();
					error["code"] = DebugMessages.DebugMessage.RoomDestroyed.ToString();
					body["error"] = error;
					messageJson["body"] = body;


					SendUsingContextType(u.CurrentConnection, messageJson, AfterSendActionToTransportTypes.CreateFor(action), concurrentRequestCount: 2);
					
				}

			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DeleteRoomUser(BaseServer.ConnectionContext connectionContext)
		{
			lock (ConnectionLocker)
			{
				var room = connectionContext.RoomUser.Room;
				room.Users.Remove(connectionContext.RoomUser);
				
				// If no active users remain, the gamer count is reset to zero. A count that is
				// already zero is left as it is.
				if (room.GetActiveUsers() == 0 && room.GamerCount > 0)
				{
					room.GamerCount = 0;
				}
				room.UsersChanged = true;

				connectionContext.RoomUser.Trigger(RoomUser.RoomDestroyedTrigger);

				foreach (var connection in Connections)
				{
					if (connection.Control)
					{

						// Replaced with an unsignaled event before queuing, so anything waiting on
						// Sent waits for this new item.
						connection.Sent = new ManualResetEvent(false);
						connection.ToSend.Enqueue
						(
							 new
							 {
								 controlData = new
								 {
									 userDisconnected = new
									 {
										 user = new
										 {
											 userId = connectionContext.RoomUser.User.UserId
										 }
									 }
								 }
							 }.ToJObject()
						);
					}
				}
			}
			// Logged after the lock has been released.
			Log.Debug("Deleted room user " + connectionContext.RoomUser);
		}

		
		/// <summary>
		/// Waits PostLaunchUserTimeout without blocking, then drops the JsonRpc transport of every
		/// user still in the room at that moment.
		/// </summary>
		async void ClearUserSockets(Room room)
		{
			await Wait(PostLaunchUserTimeout);
			foreach (var u in room.Users)
			{
				u.CapableIncomingTransports.Remove(TransportType.JsonRpc);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected async void LaunchRoom(Room room)
		{
			Debug.Assert(room.Started == false);
			// Set before the first await, so the next Update pass no longer selects this room
			// through its not-started branch.
			room.Started = true;
			try
            {
                room.StartTimerOnReadyUsers();

				RoomUser leader = null; 
                
				switch(room.RoomActionType)
				{
				default:
				case RoomActionType.CreateRoom:
					break;
				case RoomActionType.Automatch:
					{
						var automatchData = new LobbyMessages.AutomatchData();
						// The gamer JObjects are kept as RequestUsers, and the same list,
						// converted to a JArray, becomes ResponseUsers.
						automatchData.ResponseUsers = JArray.FromObject(automatchData.RequestUsers = room.GetCurrentGamers().Select(u => u.ToJObject()).ToList());
						automatchData.Success = true;
						var messageJson = new LobbyMessages.ControlMessage(automatchData).ToJObject();
						SendUsingRoomUsers(room.GetCurrentGamers(), messageJson, concurrentRequestCount:0, alternateTransportPreferences: TransportPreferences.OnlyHttp);
					}
					break;
				case RoomActionType.TeamCreate:
					// For team rooms the petitioner becomes leader. For other action types leader
					// stays null, so in the ClientHosted case no user is sent Host true.
					leader = room.GetPetitioner();
					break;
				case RoomActionType.TeamJoin:
					leader = room.GetPetitioner();
					break;
				}

				var gameConfig = await _controller.RetrieveGameConfig(room);
				CurrentGameConfig = gameConfig;
				ActiveRoom = room;
                // Reset so that a later relaunch from a changed request does not repeat the
                // automatch or team step.
                room.RoomActionType = RoomActionType.None;
                room.RemoveExpirationTimer();

				switch (gameConfig.GameServerType)
				{
				default:
				case GameServerType.None:
					return;
				case GameServerType.ClientHosted:
					// Every gamer gets the same platform settings, and only the leader's Host flag
					// is true.
					foreach (var userContext in room.GetCurrentGamersAsContext())
					{
						SendUsingContextType(userContext, new LobbyMessages.LaunchClientServerData
						{
							Host = userContext.RoomUser == leader,
							ServerSettings = gameConfig.PlatformSettings
						}.ToJObject());
					}
					return;
				case GameServerType.SharedHosted:
					{
						var users = room.GetCurrentGamersAsContext();
						var userIps = users.Select(r => r.ConnectionContextSettings.ClientAddress);
						var messageJson = new LobbyMessages.LaunchSharedServerData
						{
							OnlineId = room.Id,
							RoomName = room.Name,
							MaxUsers = room.MaxGamers,
							CurrentUsers = room.GamerCount,
							GameModeId = room.GameModeId,
							IsPrivate = room.Private,
							ParticipantInfo = userIps.ToArray(),
							ServerSettings = gameConfig.PlatformSettings
						}.ToJObject();
						var launch = AsyncConnectors.SendWith
						(
							messageJson: messageJson,
							cancellationToken: default(System.Threading.CancellationToken),
							connectionContext: null,
							serverType: ServerType.Round
						);
						try
						{
							await launch;
						}
						catch (Exception)
						{
							// Fault and cancellation are inspected on the task below.
						}
						// The short-circuit order matters: Result is read only when the task
						// neither faulted nor was cancelled. An error in the reply or a non-null
						// local status also counts as failure and is passed to the controller.
						if (launch.IsFaulted || launch.IsCanceled || launch.Result.Error != null || LobbyMessages.GetLocalStatus(launch.Result.Result) != null)
						{
							await _controller.OnGameConfigLaunchFail(room);
						}
						else
						{
							// The room's players join the game server at the address the launcher answers.
							foreach (var userContext in users)
							{
								// The launcher's result object is forwarded unchanged to every
								// gamer.
								SendUsingContextType(userContext, launch.Result.Result);
							}
						}

					}
					break;
				case GameServerType.IxtarexHosted:

					// Gamers without an IPv4 address are skipped. One launcher request goes out
					// per address, all to the room's JoinAddress, and none is awaited.
					var addrs = room.GetUserIPv4Ss().Where(ip => ip != null);
					foreach (var ip in addrs)
					{
						LauncherRunServer(ip, room.JoinAddress);
					}
					break;
				}
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
            finally
            {
                // Runs on every exit, including the early returns and caught exceptions, so
                // Launched is set even when launching failed.
                room.Launched = true;
            }
        }

		async System.Threading.Tasks.Task LauncherRunServer(string forIp, string joinAddress)
		{
			var messageJson = new
			{
				version = "1.0",
				type = "request",
				sender = "server",
				receiver = "server",
				body = new
				{
					procedure = "LAUNCHER_RUN_SERVER",
					user_ip = forIp
				}
			}.ToJObject();
			try
			{
				// Uses JsonRpc only and is addressed to joinAddress rather than to a default round
				// server.
				var tasks = AsyncConnectors.SendWith(messageJson: messageJson, serverAddress: joinAddress, serverType: ServerType.Round, alternateDataTransportPreferences: TransportPreferences.OnlyJsonRpc);
				var response = (await tasks.ToTask()).Result;
				// Any result other than success is logged as a failure for this IP.
				if (response["body"]["result"].Str() != "success")
				{
					Log.Error("LauncherRunServer failed for " + forIp);
				}
			}
			catch (Exception e)
			{
				// Exceptions from sending or from reading the response are logged together with
				// the IP and are not rethrown.
				Log.Error("LauncherRunServer failed for " + forIp);
				Log.Error(e);
			}
		}
    }
}
