/*
 * Holds a player's achievement-related state as eight string-keyed dictionaries of
 * AchievementState, each paired with an event. Replacing a dictionary through its public property
 * first stores the new instance and then raises the paired event. The event passes a null sender
 * and the newly stored dictionary, and is raised only when a handler is subscribed. Seven
 * properties pass their setter to a private write-only property that does the store and the raise,
 * while Achievements does both inline. Getters return the live instance, so only whole replacement
 * notifies listeners.
 */
namespace Game
{
	using System;
	using System.Collections.Generic;

	public class AchievementProfile
	{
		/// <summary>
		/// Backing delegate for AchievementStateChange. It stays null until a handler is added,
		/// which is why each setter checks it before invoking. The seven fields below follow the
		/// same pattern for their lists.
		/// </summary>
		private EventHandler<Dictionary<string, AchievementState>> achievementStateChange;
		private EventHandler<Dictionary<string, AchievementState>> dailiesStateChange;
		private EventHandler<Dictionary<string, AchievementState>> weekliesStateChange;
		private EventHandler<Dictionary<string, AchievementState>> challengesStateChange;
		private EventHandler<Dictionary<string, AchievementState>> subAchievementStateChange;
		private EventHandler<Dictionary<string, AchievementState>> recruitmentMissionStateChange;
		private EventHandler<Dictionary<string, AchievementState>> goalsStateChange;
		private EventHandler<Dictionary<string, AchievementState>> eventBingoStateChange;
		/// <summary>
		/// Backing stores for the eight lists. The constructor fills each with an empty dictionary,
		/// so the getters return non-null until a caller assigns null.
		/// </summary>
		private Dictionary<string, AchievementState> _Achievements;
		private Dictionary<string, AchievementState> dailies;
		private Dictionary<string, AchievementState> weeklies;
		private Dictionary<string, AchievementState> challenges;
		private Dictionary<string, AchievementState> subAchievements;
		private Dictionary<string, AchievementState> recruitmentMissions;
		private Dictionary<string, AchievementState> goals;
		private Dictionary<string, AchievementState> eventBingo;
		private DateTime dailyExpiration;
		private DateTime weeklyExpiration;

		/// <summary>
		/// A new profile holds no state yet: each list is empty.
		/// </summary>
		public AchievementProfile()
		{
			this._Achievements = new Dictionary<string, AchievementState>();
			this.dailies = new Dictionary<string, AchievementState>();
			this.weeklies = new Dictionary<string, AchievementState>();
			this.challenges = new Dictionary<string, AchievementState>();
			this.subAchievements = new Dictionary<string, AchievementState>();
			this.recruitmentMissions = new Dictionary<string, AchievementState>();
			this.goals = new Dictionary<string, AchievementState>();
			this.eventBingo = new Dictionary<string, AchievementState>();
		}

		/// <summary>
		/// Explicit accessors add or remove handlers on the private delegate that the Achievements
		/// setter invokes. Removing a handler that was never added leaves the delegate unchanged.
		/// </summary>
		public event EventHandler<Dictionary<string, AchievementState>> AchievementStateChange
		{
			add
			{
				this.achievementStateChange += value;
			}
			
			remove
			{
				this.achievementStateChange -= value;
			}
		}
		
		public event EventHandler<Dictionary<string, AchievementState>> DailiesStateChange
		{
			add
			{
				this.dailiesStateChange += value;
			}
			
			remove
			{
				this.dailiesStateChange -= value;
			}
		}

		public event EventHandler<Dictionary<string, AchievementState>> WeekliesStateChange
		{
			add
			{
				this.weekliesStateChange += value;
			}
			
			remove
			{
				this.weekliesStateChange -= value;
			}			
		}
	
		public event EventHandler<Dictionary<string, AchievementState>> ChallengesStateChange
		{
			add
			{
				this.challengesStateChange += value;
			}
			
			remove
			{
				this.challengesStateChange -= value;
			}			
		}	
		
		public event EventHandler<Dictionary<string, AchievementState>> SubAchievementStateChange
		{
			add
			{
				this.subAchievementStateChange += value;
			}
			
			remove
			{
				this.subAchievementStateChange -= value;
			}			
		}	
		
		public event EventHandler<Dictionary<string, AchievementState>> RecruitmentMissionStateChange
		{
			add
			{
				this.recruitmentMissionStateChange += value;
			}
			
			remove
			{
				this.recruitmentMissionStateChange -= value;
			}			
		}	
		
		public event EventHandler<Dictionary<string, AchievementState>> GoalsStateChange
		{
			add
			{
				this.goalsStateChange += value;
			}
			
			remove
			{
				this.goalsStateChange -= value;
			}			
		}

		public event EventHandler<Dictionary<string, AchievementState>> EventBingoStateChange
		{
			add
			{
				this.eventBingoStateChange += value;
			}
			
			remove
			{
				this.eventBingoStateChange -= value;
			}			
		}

		/// <summary>
		/// Handlers run synchronously inside the setter after the field is assigned, so a handler
		/// that reads Achievements sees the new value. If a handler throws, the new dictionary
		/// stays stored. Assigning null or the same instance still raises the event, with that
		/// value as the argument.
		/// </summary>
		public Dictionary<string, AchievementState> Achievements
		{
			get
			{
				return this._Achievements;
			}
			set
			{
				this._Achievements = value;
				if (this.achievementStateChange != null)
				{
					this.achievementStateChange(null, this._Achievements);
				}
			}
		}

		/// <summary>
		/// Write-only; the public Dailies setter forwards here, so the store-then-raise sequence
		/// for dailies is kept in one place. Example: assigning a two-entry dictionary to Dailies
		/// stores it in dailies, then calls each DailiesStateChange handler with (null, that
		/// dictionary).
		/// </summary>
		private Dictionary<string, AchievementState> _Dailies
		{
			set
			{
				this.dailies = value;
				if (this.dailiesStateChange != null)
				{
					this.dailiesStateChange(null, this.dailies);
				}
			}
		}
		
		private Dictionary<string, AchievementState> _Weeklies
		{
			set
			{
				this.weeklies = value;
				if (this.weekliesStateChange != null)
				{
					this.weekliesStateChange(null, this.weeklies);
				}			
			}
		}
		
		private Dictionary<string, AchievementState> _Challenges
		{
			set
			{
				this.challenges = value;
				if (this.challengesStateChange != null)
				{
					this.challengesStateChange(null, this.challenges);
				}				
			}		
		}
		
		private Dictionary<string, AchievementState> _SubAchievements
		{
			set
			{
				this.subAchievements = value;
				if (this.subAchievementStateChange != null)
				{
					this.subAchievementStateChange(null, this.subAchievements);
				}				
			}		
		}	

		private Dictionary<string, AchievementState> _RecruitmentMissions
		{
			set
			{
				this.recruitmentMissions = value;
				if (this.recruitmentMissionStateChange != null)
				{
					this.recruitmentMissionStateChange(null, this.recruitmentMissions);
				}				
			}		
		}	
		
		private Dictionary<string, AchievementState> _Goals
		{
			set
			{
				this.goals = value;
				if (this.goalsStateChange != null)
				{
					this.goalsStateChange(null, this.goals);
				}				
			}		
		}

		private Dictionary<string, AchievementState> _EventBingo
		{
			set
			{
				this.eventBingo = value;
				if (this.eventBingoStateChange != null)
				{
					this.eventBingoStateChange(null, this.eventBingo);
				}				
			}		
		}

		/// <summary>
		/// Only stores the time. Unlike the list setters, it raises no event.
		/// </summary>
		public DateTime DailyExpiration
		{
			set
			{
				this.dailyExpiration = value;
			}
		}
		
		public DateTime WeeklyExpiration
		{
			set
			{
				this.weeklyExpiration = value;
			}			
		}

		/// <summary>
		/// Reads return the stored instance directly, so adding or removing entries on it raises no
		/// event. Assign a new dictionary to notify DailiesStateChange subscribers.
		/// </summary>
		public Dictionary<string, AchievementState> Dailies
		{
			get
			{
				return this.dailies;
			}
			set
			{
				this._Dailies = value;
			}
		}

		public Dictionary<string, AchievementState> Weeklies
		{
			get
			{
				return this.weeklies;
			}
			set
			{
				this._Weeklies = value;
			}
		}

		public Dictionary<string, AchievementState> RecruitmentMissions
		{
			get
			{
				return this.recruitmentMissions;
			}
			set
			{
				this._RecruitmentMissions = value;
			}
		}

		public Dictionary<string, AchievementState> Challenges
		{
			get
			{
				return this.challenges;
			}
			set
			{
				this._Challenges = value;
			}			
		}
		
		public Dictionary<string, AchievementState> SubAchievements
		{
			get
			{
				return this.subAchievements;
			}
			set
			{
				this._SubAchievements = value;
			}			
		}	
		
		public Dictionary<string, AchievementState> Goals
		{
			get
			{
				return this.goals;
			}
			set
			{
				this._Goals = value;
			}			
		}

		/// <summary>
		/// Like the other list properties, the setter forwards to a private setter, here
		/// _EventBingo, which raises EventBingoStateChange.
		/// </summary>
		public Dictionary<string, AchievementState> EventBingo
		{
			get
			{
				return this.eventBingo;
			}
			set
			{
				this._EventBingo = value;
			}			
		}
	}
}
