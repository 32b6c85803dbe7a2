using System;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Entry point of the online platform: the context every request and handler reaches through
	/// CurrentSession (its logs, its random source and the Federation's request handler).
	/// </summary>
	public static class IxtarexOnline
	{
		private static OnlineContext currentSession = new OnlineContext();

		public static OnlineContext CurrentSession
		{
			get { return currentSession; }
			set { currentSession = value ?? new OnlineContext(); }
		}
	}

	/// <summary>
	/// What the online classes share: the log they write to, the machine they run on, the
	/// RequestHandler of the Federation that was created last and the session opened last.
	/// </summary>
	public class OnlineContext
	{
		public OnlineContext()
		{
			Logs = new OnlineLogs();
			Machine = new OnlineMachine();
		}

		public OnlineLogs Logs { get; private set; }

		public OnlineMachine Machine { get; private set; }

		public RequestHandler RequestHandler { get; internal set; }

		/// <summary>
		/// The Federation created last.
		/// </summary>
		public Federation Federation { get; internal set; }

		/// <summary>
		/// The session opened last, or null before any is open.
		/// </summary>
		public Session Session { get; internal set; }
	}

	/// <summary>
	/// Writes the platform's request lines to the Log facade on the Online category.
	/// </summary>
	public class OnlineLogs
	{
		public Task InfoAsync(string message, CancellationToken ct)
		{
			return InfoAsync(null, message, ct);
		}

		public Task InfoAsync(LogContext context, string message, CancellationToken ct)
		{
			ct.ThrowIfCancellationRequested();
			Log.Info(message, context, "Online");
			return Task.CompletedTask;
		}
	}

	/// <summary>
	/// The local machine as the request retries see it.
	/// </summary>
	public class OnlineMachine
	{
		/// <summary>
		/// A uniformly distributed integer in [min, max]; with max below min, min is returned.
		/// </summary>
		public int DistributedRandom(int min, int max)
		{
			return max <= min ? min : Random.Shared.Next(min, max + 1);
		}
	}
}
