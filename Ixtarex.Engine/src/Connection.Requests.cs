using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Control requests over the control socket: each is a JSON object {type, id, action, data};
	/// its reply carries the same id, with the handlers' data or an error.
	/// </summary>
	public partial class Connection
	{
		/// <summary>
		/// How long a control request waits for its reply when the settings give no time.
		/// </summary>
		public const int DefaultControlRequestTimeoutMS = 10000;

		private ISocket controlSocket;
		private int nextRequestId;

		private class PendingRequest
		{
			public JObject Request;
			public DateTime Deadline;
			public TaskCompletionSource<JObject> Reply;
		}

		private readonly Dictionary<uint, PendingRequest> pendingRequests = new Dictionary<uint, PendingRequest>();

		private uint NextRequestId()
		{
			return (uint)Interlocked.Increment(ref nextRequestId);
		}

		private JObject SendControlMessage(MessageType type, string action, uint id, JObject data)
		{
			var message = new JObject
			{
				{ Jsonify.Type, type.ToString() },
				{ Jsonify.Id, id },
				{ Jsonify.Action, action },
				{ Jsonify.Data, data },
			};
			SendControlMessage(message);
			return message;
		}

		private void SendControlMessage(JObject message)
		{
			var tcpSocket = controlSocket as ITcpSocket;
			if (tcpSocket == null)
				return;
			tcpSocket.Send(new ArraySegment<byte>(Encoding.UTF8.GetBytes(message.ToString(Formatting.None))), MessageReader.FormattedMessageType.Control);
		}

		/// <summary>
		/// Sends data to the peer on the control channel.
		/// </summary>
		public void Send(ArraySegment<byte> data)
		{
			ControlChannel.Socket.Send(data);
		}

		/// <summary>
		/// Asks the peer and answers its reply's data. A refusal ends in the exception its error
		/// names (ControlRequestFailedException for any other), no reply in time in
		/// ControlRequestTimeoutException, a cancelled wait or a closed connection in
		/// ControlRequestCanceledException, a lost one in ConnectionException.
		/// </summary>
		public async Task<JObject> SendRequestAsync(string action, JObject data, CancellationToken ct)
		{
			var pending = new PendingRequest
			{
				Deadline = DateTime.UtcNow.AddMilliseconds(DefaultTimeout > 0 ? DefaultTimeout : DefaultControlRequestTimeoutMS),
				Reply = new TaskCompletionSource<JObject>(TaskCreationOptions.RunContinuationsAsynchronously),
			};
			uint id = NextRequestId();
			lock (pendingRequests)
				pendingRequests[id] = pending;
			pending.Request = SendControlMessage(MessageType.Request, action, id, data ?? new JObject());
			using (ct.Register(() => pending.Reply.TrySetException(new ControlRequestCanceledException("The request " + action + " was cancelled.", null, pending.Request))))
			{
				try
				{
					return await pending.Reply.Task;
				}
				finally
				{
					lock (pendingRequests)
						pendingRequests.Remove(id);
				}
			}
		}

		private void CompleteRequest(JObject reply)
		{
			PendingRequest pending;
			lock (pendingRequests)
			{
				if (!pendingRequests.TryGetValue((uint)reply[Jsonify.Id], out pending))
					return;
			}
			var error = reply[Jsonify.Error] as JObject;
			if (error == null)
				pending.Reply.TrySetResult(reply[Jsonify.Data] as JObject ?? new JObject());
			else
				pending.Reply.TrySetException(ExceptionFromError(error, reply, pending.Request));
		}

		private static Exception ExceptionFromError(JObject error, JObject reply, JObject request)
		{
			var message = (string)error["message"];
			switch ((string)error["code"])
			{
				case "ClientGameVersionIsGreaterThanServerGameVersion":
					return new ClientGameVersionIsGreaterThanServerGameVersionException(message, new GameVersion((string)error["clientVersion"]), new GameVersion((string)error["serverVersion"]));
				case "RemoteAttributeMissing":
					return new RemoteAttributeMissingException(message, (string)request?[Jsonify.Action]);
				case "UnauthorizedRemoteCaller":
					return new UnauthorizedRemoteCallerException(message, (string)request?[Jsonify.Action]);
				default:
					return new ControlRequestFailedException(message, reply, request);
			}
		}

		/// <summary>
		/// An error as text: its code (the exception's name without "Exception"), then its message.
		/// </summary>
		internal static string ErrorText(Exception exception)
		{
			return ErrorCode(exception) + ": " + exception.Message;
		}

		private static string ErrorCode(Exception exception)
		{
			var name = exception.GetType().Name;
			return name.EndsWith("Exception", StringComparison.Ordinal) ? name.Substring(0, name.Length - "Exception".Length) : name;
		}

		/// <summary>
		/// Runs the handlers registered for the request's action, answers with what they wrote
		/// (or with the error of a handler that refused or failed), then runs the post-processors.
		/// A CloseConnection request closes this side once answered.
		/// </summary>
		private async void HandleRequest(JObject request)
		{
			var action = (string)request[Jsonify.Action];
			var args = request[Jsonify.Data] as JObject ?? new JObject();
			var reply = new JObject
			{
				{ Jsonify.Type, MessageType.Reply.ToString() },
				{ Jsonify.Id, request[Jsonify.Id] },
				{ Jsonify.Action, action },
			};
			bool closing = action == RequestName.CloseConnection.ToString();
			if (closing)
				State = ConnectionState.Closing;
			var data = new JObject();
			List<ControlMessageDelegate> delegates;
			lock (ControlMessagesDelegates)
				delegates = ControlMessagesDelegates.TryGetValue(action, out delegates) ? delegates.ToList() : new List<ControlMessageDelegate>();
			// A request nothing here answers is refused, but for the connection's own: closing and ping.
			if (delegates.Count == 0 && !closing && action != RequestName.Ping.ToString())
				data[Jsonify.Error] = new JObject { { "code", "UnknownRequest" }, { "message", "No handler for the request " + action + "." } };
			try
			{
				foreach (var handler in delegates)
				{
					if (!await handler(this, args, data, CancellationToken))
					{
						if (data[Jsonify.Error] == null)
							data[Jsonify.Error] = new JObject { { "code", "Refused" }, { "message", "The request " + action + " was refused." } };
						break;
					}
				}
			}
			catch (Exception e)
			{
				BuildJObjectFromException(data, e);
			}
			var error = data[Jsonify.Error];
			if (error != null)
			{
				data.Remove(Jsonify.Error);
				reply[Jsonify.Error] = error;
			}
			reply[Jsonify.Data] = data;
			SendControlMessage(reply);

			if (postProcessor != null)
				await postProcessor.PostProcessControlMessage(this, new ControlMessageData(request), CancellationToken);
			List<ControlMessagePostProcessDelegate> postDelegates;
			lock (ControlMessagePostProcessDelegates)
				postDelegates = ControlMessagePostProcessDelegates.TryGetValue(action, out postDelegates) ? postDelegates.ToList() : new List<ControlMessagePostProcessDelegate>();
			foreach (var postDelegate in postDelegates)
				await postDelegate(this, args, CancellationToken);

			if (closing)
			{
				CloseSockets();
				OnClosed(new ControlRequestCanceledException("The peer closed the connection."));
			}
			else if (error == null && action == RequestName.Handshake.ToString() && state == ConnectionState.Handshaking)
			{
				State = ConnectionState.Opened;
			}
		}

		private void FailTimedOutRequests()
		{
			List<PendingRequest> timedOut;
			var now = DateTime.UtcNow;
			lock (pendingRequests)
				timedOut = pendingRequests.Values.Where(p => p.Deadline <= now).ToList();
			foreach (var pending in timedOut)
				pending.Reply.TrySetException(new ControlRequestTimeoutException("No reply to " + (string)pending.Request?[Jsonify.Action] + " in time.", null, pending.Request));
		}

		/// <summary>
		/// The connection is closed: what waited for a reply fails with the reason, and the
		/// connection's token is cancelled.
		/// </summary>
		private void OnClosed(Exception reason)
		{
			State = ConnectionState.Closed;
			List<PendingRequest> pending;
			lock (pendingRequests)
				pending = pendingRequests.Values.ToList();
			foreach (var request in pending)
				request.Reply.TrySetException(reason);
			cancellationTokenSource.Cancel();
		}
	}
}
