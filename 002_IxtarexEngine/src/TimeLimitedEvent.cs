using static Ixtarex.OnlinePlatform.SocialEvent;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Abstract base for one event; the protected constructor means it is only created through a
    /// derived type.
    /// </summary>
    [Serializable]
    public abstract class TimeLimitedEvent
    {
		private int _templateVersion;
		[Ixtarex.Templates.TemplateIgnore(true)]
		public int TemplateVersion
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private string _semName;
		/// <summary>
		/// Unlike the properties below, SemName, Revision and CanParticipate carry Serialize and
		/// TemplateIgnore(false).
		/// </summary>
		[Ixtarex.Util.Serialize()]
		[Ixtarex.Templates.TemplateIgnore(false)]
		public string SemName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				
			}
		}

		private int _revision;
		[Ixtarex.Util.Serialize()]
		[Ixtarex.Templates.TemplateIgnore(false)]
		public int Revision
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				
			}
		}

		private bool _canParticipate;
		[Ixtarex.Util.Serialize()]
		[Ixtarex.Templates.TemplateIgnore(false)]
		public bool CanParticipate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}
		

		private int _priority;
		public int Priority
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
		}
		private DateTime _startDate;
		public DateTime StartDate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
		}
		private DateTime _endDate;
		public DateTime EndDate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set{}
		}
		private string _id;
		/// <summary>
		/// Matched against the ids listed in the template data; an event whose Id is not listed is
		/// destroyed by TimeLimitedEventsComponent.
		/// </summary>
		public string Id
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {}
		}

		private string _lang;
		public string Lang
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
		}
		
		private string _title;
		/// <summary>
		/// Shown in the warning logged when an event is removed for not being listed.
		/// </summary>
		public string Title
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
		}
		private string _description;
		public string Description
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
		}
		public bool HasLeaderboard
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}
		private string _leaderboardId;
		public string LeaderboardId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
		}
		private TournamentMethod _leaderboardType;
		public TournamentMethod LeaderboardType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
		}
		private List<TournamentRewards> _leaderboardRewards;
		public List<TournamentRewards> LeaderboardRewards
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected TimeLimitedEvent()
		{

		}
    }
}
