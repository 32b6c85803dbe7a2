using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// The client side of the game server's command channel: a command ("gameCmdLocalBuyItem", ...) and its
	/// parameter string go over the logged-in session to the online services (path "gamecmd/&lt;command&gt;").
	/// The reply is read into the command's result class (a member of an abstract type by the class its "$type"
	/// names): the class the reply names in "resultType", else
	/// GameCmd&lt;Name&gt;Result of the command's name, else a GameCmdResponse holding the reply. No session,
	/// no reply or an error status gives the callback null. Callbacks run on the world's thread.
	/// </summary>
	[Component("Meta/GameCmdComponent", false)]
	public class GameCmdComponent : Component
	{
		/// <summary>
		/// The level symbol sent when a command is called from no level.
		/// </summary>
		public readonly string levelSymbolInvalidId = "-1";

		/// <summary>
		/// The parameter string of a command that takes none.
		/// </summary>
		public readonly string strGameCmdResponseInvalidId = "-1";

		const string CommandPrefix = "gameCmd";

		/// <summary>
		/// Sends a command; callback (may be null) gets its result, or null when it failed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CallReliable(string command, Action<object> callback, string parameters = null, string levelSymbol = null, params object[] arguments)
		{
			JObject body = new JObject();
			body["parameters"] = parameters;
			body["levelSymbol"] = levelSymbol;
			if (arguments != null && arguments.Length > 0)
				body["arguments"] = JArray.FromObject(arguments);
			_ = Send(command, body, callback);
		}

		/// <summary>
		/// Sends a command that changes the player's profile on the server, as one transaction.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CallReliableAndTransaction(string command, string parameters, Action<object> callback)
		{
			CallReliableAndTransaction(command, parameters, false, false, false, null, callback);
		}

		/// <summary>
		/// Sends a command as one transaction with its three switches and the game version that called it;
		/// onSingleMissionCompleted gets its result, or null when it failed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CallReliableAndTransaction(string command, string parameters, bool reliable, bool transaction, bool exclusive, string gameVersion = null, Action<object> onSingleMissionCompleted = null)
		{
			JObject body = new JObject();
			body["parameters"] = parameters;
			body["transaction"] = true;
			body["flags"] = new JArray(reliable, transaction, exclusive);
			if (gameVersion != null)
				body["gameVersion"] = gameVersion;
			_ = Send(command, body, onSingleMissionCompleted);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private async Task Send(string command, JObject body, Action<object> callback)
		{
			object result = await Request((World?.Authentication ?? GameApplication.Instance?.World?.Authentication)?.Session, command, body);
			if (callback == null)
				return;
			World world = World;
			// A world the application doesn't list (the game definition's) hands its callbacks to the application's world.
			if (world != null && GameApplication.Instance != null && !GameApplication.Instance.Worlds.Contains(world))
				world = GameApplication.Instance.World;
			if (world != null)
				world.Context.Post(_ => callback(result), null);
			else
				callback(result);
		}

		/// <summary>
		/// Sends a command with its body through session and reads its result; null without a session, on an
		/// error status or a failed send.
		/// </summary>
		internal static async Task<object> Request(Session session, string command, JObject body)
		{
			if (session == null || string.IsNullOrEmpty(command))
			{
				Ixtarex.Log.Warning("Game command " + command + " not sent: no session", "GameCmd");
				return null;
			}
			try
			{
				FedRequestMessage message = new FedRequestMessage(System.Net.Http.HttpMethod.Post, "/gamecmd/" + command);
				message.AddJson(body);
				JsonResponse response = await session.Federation.SendAsync(session, message, CancellationToken.None);
				return ReadResult(command, response.Token);
			}
			catch (Exception e)
			{
				Ixtarex.Log.Warning("Game command " + command + " failed: " + e.Message, "GameCmd");
				return null;
			}
		}

		/// <summary>
		/// The reply as the command's result class; null for an empty reply.
		/// </summary>
		internal static object ReadResult(string command, JToken reply)
		{
			if (reply == null || reply.Type != JTokenType.Object)
				return null;
			string typeName = (string)reply["resultType"];
			if (string.IsNullOrEmpty(typeName))
			{
				string name = command.StartsWith(CommandPrefix, StringComparison.Ordinal) ? command.Substring(CommandPrefix.Length) : command;
				typeName = "GameCmd" + name + "Result";
			}
			Type type = typeof(GameCmdComponent).Assembly.GetType("Game." + typeName);
			if (type == null || type.IsAbstract)
				return new GameCmdResponse { ResponseObject = reply };
			return reply.ToObject(type, resultSerializer);
		}

		/// <summary>
		/// Reads a result as the game's profile is written: a member of an abstract type (a mission's rewards) by the
		/// class its "$type" names.
		/// </summary>
		static readonly Newtonsoft.Json.JsonSerializer resultSerializer = Newtonsoft.Json.JsonSerializer.Create(
			new Newtonsoft.Json.JsonSerializerSettings { TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto });
	}
}
