using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
	public partial class MOBADataComponent : Component, IFastAccess
	{
		/// <summary>
		/// A struct is copied on assignment, so setting a property on a copy leaves the original
		/// unchanged.
		/// </summary>
		public struct BaseRespawnDelay
		{
			public Time BaseDelay { set { } }
			public Time DelayPerMOBALevel { set { } }
			/// <summary>
			/// The hero levels that have a delay list, and each one's list.
			/// </summary>
			public List<int> HeroesLevel { get; set; }
			public Dictionary<int, List<int>> Intervals { get { return intervals ?? (intervals = new Dictionary<int, List<int>>()); } }
			Dictionary<int, List<int>> intervals;
		}
		/// <summary>
		/// Same copy rule applies; these properties are write-only and cannot be read back here.
		/// </summary>
		public struct RespawnDelayInterval
		{
			public Time Start { set { } }
			public Time End { set { } }
			public Time TimePerIncrement { set { } }
			public float IncrementPercentage { set { } }
			public int MinLevel { get; set; }
			public int MaxLevel { get; set; }
			public int Delay { get; set; }
		}

		/// <summary>
		/// How long (seconds) a champion's hit on a dead champion still counts for an assist (set
		/// by the template).
		/// </summary>
		public float AssistCreditDurationSecs { get; set; }

		/// <summary>
		/// Steps of the post-game action each player of a finished match is sent, and those its
		/// team's MVP is sent besides (set by the template; 0: none).
		/// </summary>
		public int PostGameActionSteps { get; set; }
		public int TeamMVPActionSteps { get; set; }

		/// <summary>
		/// A post-game action: the number of steps (messages) a player is sent.
		/// </summary>
		public class PostGameAction
		{
			private readonly int steps;

			public PostGameAction(int steps)
			{
				this.steps = steps;
			}

			public int GetValue()
			{
				return steps;
			}
		}

		/// <summary>
		/// The post-game action of a player of the match; false when it has none.
		/// </summary>
		public bool GetPostGameAction(PlayerComponent player, out PostGameAction postGameAction)
		{
			postGameAction = player != null && PostGameActionSteps > 0 ? new PostGameAction(PostGameActionSteps) : null;
			return postGameAction != null;
		}

		/// <summary>
		/// The MVP action of each of the match's MVP players.
		/// </summary>
		public Dictionary<PlayerComponent, PostGameAction> TeamMVPAction
		{
			get
			{
				Dictionary<PlayerComponent, PostGameAction> actions = new Dictionary<PlayerComponent, PostGameAction>();
				MultiplayerComponent multiplayer = MultiplayerComponent.Get();
				if (multiplayer != null && multiplayer.Players != null && TeamMVPActionSteps > 0)
				{
					foreach (PlayerComponent player in multiplayer.Players)
					{
						if (player.MVP)
							actions[player] = new PostGameAction(TeamMVPActionSteps);
					}
				}
				return actions;
			}
		}
	}
}
