using System.Runtime.CompilerServices;
using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// The profile's own commands to the game server (saved sections, defenses, chats, date, auto login), sent
	/// as game commands ("gameCmd&lt;Name&gt;", see GameCmdComponent) through the open session of the user named;
	/// no reply is awaited. A command for a user with no open session here is not sent.
	/// </summary>
	public static class CommandManager
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SendCancelServerChange(string sessionName, string deviceId, PlayerProfileComponent.SaveHelper.Type type)
		{
			Send(sessionName, "gameCmdCancelServerChange", deviceId, type.ToString());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SendSaveServerSection(string sessionName, string json)
		{
			Send(sessionName, "gameCmdSaveServerSection", json);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SendLoadServerSection(string sessionName, string serverType, string roomId, string deviceId)
		{
			Send(sessionName, "gameCmdLoadServerSection", serverType, roomId, deviceId);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SendSaveArenaDefense(string sessionName)
		{
			Send(sessionName, "gameCmdSaveArenaDefense");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SendSaveGuildwarDefense(string sessionName)
		{
			Send(sessionName, "gameCmdSaveGuildwarDefense");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SendSaveMoba(string sessionName)
		{
			Send(sessionName, "gameCmdSaveMoba");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SendPrepareSavedChats(string sessionName)
		{
			Send(sessionName, "gameCmdPrepareSavedChats");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SendClientDateTimeToServer(string sessionName, string dateTime)
		{
			Send(sessionName, "gameCmdClientDateTime", dateTime);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SendCheckTriggerAutoLogin(string sessionName, bool socialAuthenticated)
		{
			Send(sessionName, "gameCmdCheckTriggerAutoLogin", socialAuthenticated.ToString());
		}

		/// <summary>
		/// The open session of the running game whose user is sessionName, else null.
		/// </summary>
		static Session FindSession(string sessionName)
		{
			Session session = GameApplication.Instance?.World?.Authentication?.Session;
			return session != null && session.Name == sessionName ? session : null;
		}

		static void Send(string sessionName, string command, params string[] parameters)
		{
			JObject body = new JObject();
			body["parameters"] = string.Join(",", parameters);
			_ = GameCmdComponent.Request(FindSession(sessionName), command, body);
		}
	}
}
