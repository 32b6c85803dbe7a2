/*
 * Holds one time limited event as the engine knows it: its identity and revision from the social
 * service, its time window, display texts, priority and optional leaderboard. Subclasses carry
 * game-specific fields. TimeLimitedEventsComponent builds each instance from a social event, fills
 * these properties after any type-specific deserialization, and sets Started as the window opens
 * and closes. IsRunning is the window test that RunningEvents and the start check of the
 * component's status update rely on.
 */
using static Ixtarex.OnlinePlatform.SocialEvent;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    [Serializable]
    public abstract class TimeLimitedEvent
    {
		private int _templateVersion;
		[Ixtarex.Templates.TemplateIgnore(true)]
		public int TemplateVersion
		{
			get { return _templateVersion; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _templateVersion = value; }
		}

		private string _semName;
		[Ixtarex.Util.Serialize()]
		[Ixtarex.Templates.TemplateIgnore(false)]
		public string SemName
		{
			get { return _semName; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _semName = value; }
		}

		private int _revision;
		[Ixtarex.Util.Serialize()]
		[Ixtarex.Templates.TemplateIgnore(false)]
		public int Revision
		{
			get { return _revision; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _revision = value; }
		}

		/// <summary>
		/// Set when the event is loaded. It is true only when the event's id is in the CRM's
		/// participation list, so advertised-only events stay false.
		/// </summary>
		private bool _canParticipate;
		[Ixtarex.Util.Serialize()]
		[Ixtarex.Templates.TemplateIgnore(false)]
		public bool CanParticipate
		{
			get { return _canParticipate; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _canParticipate = value; }
		}
		

		/// <summary>
		/// Only read for ordering when the component's ForceEventOrdering is on. Higher values then
		/// come first, and ties go to the earlier StartDate.
		/// </summary>
		private int _priority;
		public int Priority
		{
			get { return _priority; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _priority = value; }
		}
		private DateTime _startDate;
		public DateTime StartDate
		{
			get { return _startDate; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _startDate = value; }
		}
		private DateTime _endDate;
		public DateTime EndDate
		{
			get { return _endDate; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _endDate = value; }
		}
		private string _id;
		public string Id
		{
			get { return _id; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _id = value; }
		}

		private string _lang;
		public string Lang
		{
			get { return _lang; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _lang = value; }
		}
		
		private string _title;
		public string Title
		{
			get { return _title; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _title = value; }
		}
		private string _description;
		public string Description
		{
			get { return _description; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _description = value; }
		}
		/// <summary>
		/// False for a null or empty LeaderboardId; no other leaderboard property is consulted.
		/// </summary>
		public bool HasLeaderboard
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return !string.IsNullOrEmpty(_leaderboardId); }
		}

		/// <summary>
		/// Whether the event's time window holds that moment.
		/// </summary>
		public bool IsRunning(DateTime now)
		{
			// Start is inclusive and end exclusive. For a window from 10:00 to 12:00, 10:00 counts
			// as running and 12:00 does not. The component passes DateTime.UtcNow, so the dates
			// are compared as UTC.
			return _startDate <= now && now < _endDate;
		}
		private string _leaderboardId;
		public string LeaderboardId
		{
			get { return _leaderboardId; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _leaderboardId = value; }
		}
		private TournamentMethod _leaderboardType;
		public TournamentMethod LeaderboardType
		{
			get { return _leaderboardType; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _leaderboardType = value; }
		}
		private List<TournamentRewards> _leaderboardRewards;
		public List<TournamentRewards> LeaderboardRewards
		{
			get { return _leaderboardRewards; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _leaderboardRewards = value; }
		}

		/// <summary>
		/// Whether the event has started and not finished yet, as its TimeLimitedEventsComponent saw
		/// it.
		/// </summary>
		public bool Started { get; internal set; }

		/// <summary>
		/// The outcome the event's data gives it: ForceExpire, the event is over for the players
		/// whatever its dates.
		/// </summary>
		public class EventResult
		{
			public bool ForceExpire { get; set; }
		}

		/// <summary>
		/// Starts as a fresh EventResult, so reading result.ForceExpire on a new event gives false
		/// rather than failing on null.
		/// </summary>
		public EventResult result { get; set; } = new EventResult();

		/// <summary>
		/// Protected, so instances come from subclasses, such as the component's PlainEvent
		/// fallback or a type found by name during loading.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected TimeLimitedEvent()
		{

		}
    }
}
