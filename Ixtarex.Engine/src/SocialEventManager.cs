using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The social events of the player's login: asked of the social service, and kept by id once
	/// read.
	/// </summary>
	public class SocialEventManager
	{
		/// <summary>
		/// The kinds of social events: the technical ones are the game's own (its time limited
		/// events).
		/// </summary>
		public enum SocialEventType
		{
			TECHNICAL_EVENT,
		}

		/// <summary>
		/// What a request gave: its events, or the error that stopped it.
		/// </summary>
		public class EventsResult
		{
			public List<SocialEvent> Result { get; private set; }
			public Exception Err { get; private set; }

			public bool IsSucceeded
			{
				get { return Err == null; }
			}

			public EventsResult(List<SocialEvent> result, Exception err)
			{
				Result = result;
				Err = err;
			}
		}

		static readonly SocialEventManager instance = new SocialEventManager();

		public static SocialEventManager Instance
		{
			get { return instance; }
		}

		readonly Dictionary<string, SocialEvent> known = new Dictionary<string, SocialEvent>();

		/// <summary>
		/// The session of the application's login.
		/// </summary>
		static Session Session
		{
			get { return GameApplication.Instance?.World?.Authentication?.Session; }
		}

		/// <summary>
		/// The events of that kind that the service lists and the filter takes.
		/// </summary>
		public async Task<EventsResult> GetEvents(SocialEventType type, Func<SocialEvent, bool> filter, CancellationToken ct = default(CancellationToken))
		{
			try
			{
				if (Session == null)
					throw new InvalidOperationException("No login to ask the social events with.");
				var events = await Session.GetService<SocialService>().GetEvents(null, ct);
				var taken = events.Where(filter ?? (e => true)).ToList();
				lock (known)
					foreach (var socialEvent in taken)
						known[socialEvent.Id] = socialEvent;
				return new EventsResult(taken, null);
			}
			catch (Exception e) when (!(e is OperationCanceledException))
			{
				return new EventsResult(null, e);
			}
		}

		/// <summary>
		/// The event of that id as last read; null when none was.
		/// </summary>
		public SocialEvent GetKnownEvent(string id)
		{
			lock (known)
				return id != null && known.TryGetValue(id, out var found) ? found : null;
		}
	}
}
