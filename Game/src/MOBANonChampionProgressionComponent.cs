using Game.Character;
using Ixtarex.Engine;
using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// This class describes a component that modifies the base stats of minions as time goes on
	/// </summary>
	internal class MOBANonChampionProgressionComponent : Component, IStatModifier
	{
		public event EventHandler StatModifierChanged;

		/// <summary>
		/// None: the progression's increments go into the character's base stats (AddBaseStat).
		/// </summary>
		IEnumerable<StatValue> IStatModifier.ModifiedStats
		{
			get { return null; }
		}

		Time timeBeforeProgressionStarts;
		public Time TimeBeforeProgressionStarts { set { timeBeforeProgressionStarts = value; } }

		Time timeBeforeProgressionEnds;
		public Time TimeBeforeProgressionEnds { set { timeBeforeProgressionEnds = value; } }

		Time delayBetweenIncrements;
		public Time DelayBetweenIncrements { set { delayBetweenIncrements = value; } }

		int numberOfAppliedIncrements = 0;

		Dictionary<Stats.Type, float> perLevelIncrements = new Dictionary<Stats.Type, float>();

		CharacterComponent character;

		MultiplayerComponent multiplayer;

		protected override void OnCreate()
		{
			character = GameObject.GetComponent<CharacterComponent>();
		}

		// Called when this object becomes enabled and active
		public override void OnStart()
		{
			multiplayer = GameObject.GetComponent<MultiplayerComponent>();
		}

		public override void OnUpdate()
		{
			UpdateIncrements();
		}

		/// <summary>
		/// Update the progression power of a non-champion character at a given point in time
		/// </summary>
		/// <param name="broadcastEvent">Are you updating when a client has reconnected?</param>
		void UpdateIncrements(bool broadcastEvent = true)
		{
			Time relativeTime = World.TotalTime - timeBeforeProgressionStarts;
			// Before the start time nothing changes.
			if (relativeTime.Milliseconds < 0)
				return;

			Time relativeMatchDesiredMatchDuration = timeBeforeProgressionEnds - timeBeforeProgressionStarts;
			// Fraction of the progression window elapsed: start 60 s, end 660 s and timer 360 s
			// give 300 / 600 = 0.5.
			float percentage = (float)relativeTime.Milliseconds / (float)relativeMatchDesiredMatchDuration.Milliseconds;
			// The increment count is that fraction times the delay in seconds, rounded up: 0.5
			// with a 10000 ms delay gives 5.
			int numberOfComputedIncrements = (int)System.Math.Ceiling(percentage * (delayBetweenIncrements.Milliseconds / 1000.0));
			// Work is done only when the computed count has grown past the applied one.
			if (numberOfAppliedIncrements >= numberOfComputedIncrements)
				return;

			numberOfAppliedIncrements = numberOfComputedIncrements;

			//increase the original character's base stats 
			Dictionary<Stats.Type, float> relevantIncrements = new Dictionary<Stats.Type, float>();
			foreach (Stats.Type statType in character.OriginalTemplateBaseStats.Keys)
			{
				float currentStat;
				if (!character.TryGetBaseStat(statType, out currentStat))
					continue;

				Stats stats = character.GetInitialBaseStats();
				if (stats != null)
				{
					// perLevelIncrements must hold Attack, Defense, Health and every
					// base stat type, or these lookups throw.
					stats.Attack += numberOfComputedIncrements * perLevelIncrements[Stats.Type.Attack];
				}
				if (stats != null)
					stats.Defense += numberOfComputedIncrements * perLevelIncrements[Stats.Type.Defense];
				if (stats != null)
					stats.Health += numberOfComputedIncrements * perLevelIncrements[Stats.Type.Health];

				relevantIncrements[statType] = numberOfComputedIncrements * perLevelIncrements[statType];
				character.AddBaseStat(statType, relevantIncrements[statType]);
			}

			// Listeners are told once per pass, after all stats are updated.
			if (StatModifierChanged != null)
				StatModifierChanged(this, EventArgs.Empty);
		}
	}
}
