/*
 * Counts hostile deaths among the pawns spawned by chosen encounters and looping spawners. On
 * post-start it subscribes to each spawner's spawn event, and on each spawn it hooks the pawn's
 * health death event. A death counts only if the faction is hostile to the dead object and its
 * health reports it dead. Each count update raises KillCounterChangedEvent, whose own handler
 * copies the count into EnemiesKilled. That setter raises NumberOfEnemiesKilledReachedEvent when
 * the count equals the target.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
	[Scriptable]
	[Ixtarex.Engine.KeepInHeadlessModeAttribute(false)]
	[Component("Util/KillCounter", false)]
	class KillCounterComponent : Component, IKillCounter, IFastAccess
	{
		private FactionComponent faction;
		public FactionComponent Faction
		{
			get { return faction; }
			set { faction = value; }
		}

		/// <summary>
		/// Must be set before OnPostStart, as must LoopingSpawnersToCount, since both lists are
		/// walked with ForEach there.
		/// </summary>
		public List<EncounterComponent> EncountersToCount { private get; set; }

		private List<LoopingSpawnerComponent> loopingSpawnersToCount;
		public List<LoopingSpawnerComponent> LoopingSpawnersToCount
		{
			set { loopingSpawnersToCount = value; }
		}

		private string playerKillSFX;
		[Ixtarex.Util.Sound]
		public string PlayerKillSFX
		{
			set { this.playerKillSFX = value; }
		}

		private int killCount;
		[Ixtarex.Templates.TemplateIgnore(true)]
		[Scriptable]
		public int KillCount
		{
			get
			{
				return killCount;
			}
			private set
			{
				killCount = value;

				Log.Debug($"Kill count {killCount}");

				if (KillCounterChangedEvent != null)
					KillCounterChangedEvent(this, new KillCounterChangedEventArgs(faction, KillCount, numberOfEnemiesToKill));
			}
		}

		private int enemiesKilled;

		/// <summary>
		/// With a target of 3, the reached event fires on the third kill only, because the check is
		/// an equality and later kills pass it.
		/// </summary>
		private int numberOfEnemiesToKill;
		public int NumberOfEnemiesToKill
		{
			set
			{
				// Zero or a negative target is logged and replaced by 1, so the reached event can
				// still fire on the first kill.
				if (value <= 0)
				{
					this.numberOfEnemiesToKill = 1;
					Log.Error("Number of enemies to kill should be greater than 0");
				}
				else
				{
					this.numberOfEnemiesToKill = value;
				}
			}
		}

		private int EnemiesKilled
		{
			set
			{
				this.enemiesKilled = value;
				if (KillCount == numberOfEnemiesToKill)
				{
					if (NumberOfEnemiesKilledReachedEvent != null)
						NumberOfEnemiesKilledReachedEvent(this, EventArgs.Empty);
				}
			}
		}

		public event EventHandler<KillCounterChangedEventArgs> KillCounterChangedEvent;

		[Scriptable]
		public event EventHandler NumberOfEnemiesKilledReachedEvent;

		public override void OnPostStart()
		{
			EncountersToCount.ForEach(encounter =>
			{
				encounter.PawnSpawnedEvent += NewEncounterPawnSpawned;
			});

			loopingSpawnersToCount.ForEach(spawner =>
			{
				spawner.PawnSpawnedEvent += NewLoopingSpawnerPawnSpawned;
			});

			// Subscribing to its own event makes the count change flow through
			// OnKillCounterChanged into EnemiesKilled and the target check.
			KillCounterChangedEvent += delegate { OnKillCounterChanged(); };
		}

		public override void OnStop()
		{
			KillCounterChangedEvent -= delegate { OnKillCounterChanged(); };
		}

		public void OnKillCounterChanged()
		{
			EnemiesKilled = KillCount;
		}

		private void NewEncounterPawnSpawned(object sender, PawnEventArgs e)
		{
			// A pawn of a counted encounter is counted at its death.
			HealthComponent health = e.Pawn?.GetComponent<HealthComponent>();
			if (health != null)
				health.DeathEvent += PawnDeath;
		}

		private void NewLoopingSpawnerPawnSpawned(object sender, LoopingSpawnerComponent.PawnEventArgs e)
		{
			// Pawns without a health component are never counted.
			HealthComponent health = e.Pawn?.GetComponent<HealthComponent>();
			if (health != null)
				health.DeathEvent += PawnDeath;
		}

		private void PawnDeath(object sender, DamageReceivedEventArgs e)
		{
			HealthComponent receiver = (HealthComponent)sender;
			// Faction must be set before any counted pawn dies, as it is read here on every death.
			if (faction.IsHostile(receiver.GameObject))
			{
				// A receiver still alive adds zero, yet the setter still runs, so the changed
				// event fires again with the same count.
				KillCount += !receiver.Alive ? 1 : 0;
				Log.Debug($"Death sound played at {receiver.GameObject.WorldPosition} because {receiver.GameObject.Name} is dead");
				// The sound plays at the dead object's position only when a sound name was given.
				if (this.playerKillSFX != null)
					VoxManager.PlaySound(this.playerKillSFX, receiver.GameObject.WorldPosition);
			}
		}
	}

	/// <summary>
	/// Carries the counter's faction, the current kill count and the target count to listeners of
	/// the changed event.
	/// </summary>
	public class KillCounterChangedEventArgs : EventArgs
	{
		public readonly FactionComponent Faction;
		public readonly int NumberOfEnemiesKilled;
		public readonly int NumberOfEnemiesToKill;

		public KillCounterChangedEventArgs(FactionComponent faction, int numberOfEnemiesKilled, int numberOfEnemiesToKill)
		{
			Faction = faction;
			NumberOfEnemiesKilled = numberOfEnemiesKilled;
			NumberOfEnemiesToKill = numberOfEnemiesToKill;
		}
	}
}
