using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using System.Linq;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Aspects;

namespace Game
{
	/// <summary>
	/// Event data for wave pawn events. Pawn and Descriptor can be null: the left-prespawn
	/// completion and the damage handler raise events without them.
	/// </summary>
	internal class PawnEventArgs : EventArgs
	{
		/// <summary>
		/// Gets a value indicating whether this pawn is tagged.
		/// </summary>
		/// <value><c>true</c> if this instance is tagged; otherwise, <c>false</c>.</value>
		public bool IsTagged { get; private set; }

		/// <summary>
		/// Gets or sets the pawn.
		/// </summary>
		/// <value>The pawn.</value>
		public GameObject Pawn { get; private set; }

		/// <summary>
		/// Gets or sets the descriptor of the spawned pawn.
		/// </summary>
		/// <value>The descriptor.</value>
		public WaveSpawnDescriptor Descriptor { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="Game.PawnEventArgs"/> class.
		/// </summary>
		/// <param name="isTagged">If set to <c>true</c> is tagged.</param>
		public PawnEventArgs(bool isTagged, GameObject spawnedPawn, WaveSpawnDescriptor descriptor)
		{
			this.IsTagged = isTagged;
			this.Pawn = spawnedPawn;
			this.Descriptor = descriptor;
		}
	}

	/// <summary>
	/// Marks a pawn spawned as one of a pack (a formation zone's pawns): the descriptor it was
	/// spawned from, read when the pawn dies.
	/// </summary>
	internal class PackComponent : Component
	{
		internal WaveSpawnDescriptor waveSpawnDescriptor;
	}

	/// <summary>
	/// Component that defines a combat wave
	/// </summary>
	[Scriptable]
	[Component("Gameplay/Encounter/Wave", false)]
	partial class WaveComponent : Component, IWave, IFactionHealOrReviveCondition, IFastAccess
	{
		/// <summary>
		/// Occurs when condition met.
		/// </summary>
		public event EventHandler CompletionConditionMetEvent;

		/// <summary>
		/// Occurs when a pawn is present in the game
		/// </summary>
		public event EventHandler<PawnEventArgs> PawnSpawnedEvent;

		/// <summary>
		/// Occurs when a pawn receive damage
		/// </summary>
		public event EventHandler<PawnEventArgs> PawnDamagedEvent;

		/// <summary>
		/// Occurs when a pawn goes dead
		/// </summary>
		public event EventHandler<PawnEventArgs> PawnDeathEvent;

		/// <summary>
		/// Occurs when a buff is removed from a pawn
		/// </summary>
		public event EventHandler<BuffComponent.BuffEventArgs> PawnRemovedBuffEvent;

		/// <summary>
		/// Occurs when a buff is added to a pawn
		/// </summary>
		public event EventHandler<BuffComponent.BuffEventArgs> PawnAddedBuffEvent;

		/// <summary>
		/// Defines completion condition mode.
		/// </summary>
		public enum WaveCompletionCondition
		{
			OneTaggedEnemyDead,							// one of the enemy tagged dead
			AllTaggedEnemyDead,							// all of the enemy tagged dead
			AllEnemiesDead,								// all of the enemy dead
			OneEnemyHaveSpawned,						// completion when one enemy was spawned
			AllEnemiesHaveSpawned,						// completion when all enemies were spawned
			OneTaggedEnemyHealthBelowTreshold,			// completion when one enemy tagged's health is below treshold
			AllTaggedEnemiesHealthBelowTreshold,		// completion when all enemies tagged' health is below treshold
			OneEnemyLeftPreSpawn,						// completion when one enemy have left preSpawn
			AllEnemiesLeftPreSpawn,						// completion when all enemies left preSpawn
			PercentageOfEnemiesAreDead,					// completion when the percentage of threshold is reach
			AllEncounterEnemiesDead,					// Complete the encounter when all pawns (and reinforcement) are dead
		}

		/// <summary>
		/// Defines the spawn mode need to assigned on spawn descriptor points
		/// </summary>
		public enum SpawnModeType
			{
			Spawn,
			Prespawn
			}

		public enum SpawnProximityType
		{
			Random,
			Farthest,
			Closest
		}
		/// <summary>
		/// Defines the wave state.
		/// </summary>
		public enum WaveState
		{
			Idle,
			WaitingToStart, // waiting start for delay
			Running, // start after delay
			SpawnCompleted, // all spawn points have finished spawning
			Completed, // wave is completed.
		}

		/// <summary>
		/// These are configured only through the write-only properties below, and only this wave
		/// reads them.
		/// </summary>
		WaveCompletionCondition completionCondition;
		float waveDelay;
		int waveOrder;
		float healthRatioThreshold;
		float percentageOfDeadThreshold;

		WaveState currentState;
		bool m_healPlayerPartyWhenFinished;
		bool m_revivePlayerPartyWhenFinished;
		public WaveCompletionCondition CompletionCondition { set { this.completionCondition = value; } }
		public float WaveDelay { set { this.waveDelay = value; } }
		public int WaveOrder { set { this.waveOrder = value; } }
		public float HealthRatioThresold { set { this.healthRatioThreshold = value; } }
		public float PercentageOfDeadThreshold { set { this.percentageOfDeadThreshold = value; } }
		public WaveState CurrentState { get { return this.currentState; } private set { this.currentState = value; } }

		public bool HealPlayerPartyWhenFinished { get { return this.m_healPlayerPartyWhenFinished; } set { this.m_healPlayerPartyWhenFinished = value; } }
		public bool RevivePlayerPartyWhenFinished { get { return this.m_revivePlayerPartyWhenFinished; } set { this.m_revivePlayerPartyWhenFinished = value; } }

		[TemplateIgnore(true)]
		public bool CompletionConditionMet { get; private set; }


		/// <summary>
		/// Gets or sets the encounter component
		/// All Encounters sections have an EncounterComponent attached
		/// The sectionEncounter is responsible for containing a list of waves, spawning encounter and handling custom scripting events
		/// </summary>
		/// <value>The encounter.</value>
		[TemplateIgnore(true)]
		public EncounterComponent Encounter { set; private get; }

		public bool AllDead { get { return this.WavePawns.Count == 0; } }

		List<WaveSpawnPointComponent> SpawnPoints = new List<WaveSpawnPointComponent>();
		List<WaveSpawnFormationZoneComponent> SpawnFormationZones = new List<WaveSpawnFormationZoneComponent>();
		List<Ixtarex.Engine.GameObject> WavePawns = new List<Ixtarex.Engine.GameObject>();
		/// <summary>
		/// While set, the running wave's time and completion checks wait.
		/// </summary>
		bool _usePawnOverride;

		int currentPawnSpawnCount;
		int currentPawnDeathCount;
		int currentTaggedPawnDeathCount;
		int totalTaggedPawn;
		int totalPawnCount;
		float averageHealthRatio;
		int currentWokenUpPawnCount;
		Ixtarex.Engine.GameObject initiater;

		private bool eventHandlerLocked;
		private float currentWaveTime;

		/// <summary>
		/// Start this instance.
		/// </summary>
		public override void OnStart()
		{
			base.OnStart();

			var buff = this.GetComponent<BuffComponent>();
			
			// A wave with no BuffComponent, or an empty buff list, has its completion condition
			// forced to AllEncounterEnemiesDead, replacing whatever was configured.
			if (buff == null || buff.Buffs == null || buff.Buffs.Count == 0)
			{
				this.completionCondition = WaveCompletionCondition.AllEncounterEnemiesDead;
			}

			// The wave's spawn points and formation zones are the ones under it.
			this.SpawnPoints.AddRange(this.GameObject.GetComponentsInChildren<WaveSpawnPointComponent>());
			this.SpawnFormationZones.AddRange(this.GameObject.GetComponentsInChildren<WaveSpawnFormationZoneComponent>());

			// Called before the wave's first constant update (the world runs OnConstantUpdate of
			// every component that overrides it), so spawn points are reparented and their modes
			// set before any update runs.
			this.UpdateWaveSpawnDescriptors();

		}

		/// <summary>
		/// Logic update.
		/// </summary>
		public override void OnConstantUpdate()
		{

			// Idle and Completed do nothing. WaitingToStart counts down the delay and then starts
			// spawning once.
			switch (this.CurrentState)
			{
				case WaveState.Completed:
				case WaveState.Idle:
					return;
				case WaveState.WaitingToStart:
					this.currentWaveTime += this.World.PhysicsDeltaTime;
					// waveDelay uses the same units as constantDt. With dt 0.02 and a delay of 1,
					// spawning starts on the 50th update; with a delay of 0 it starts on the
					// first.
					if (this.currentWaveTime >= this.waveDelay)
					{
						this.CurrentState = WaveState.Running;
						Ixtarex.Log.Info(string.Format("{0} {1} done", this.ToString(), "Waiting start is over ! let's spawn the monsters !"), "gameplay");
						// Spawn points and formation zones are started only on this transition.
						// The Running branch never restarts them.
						this.SpawnPoints.ForEach(delegate (WaveSpawnPointComponent x)
						{
							x.Start();
							if (x.CurrentPawn != null)
								this.OnPawnSpawned(x.CurrentPawn, x.CurrentPawnDescriptor);
						});
						this.SpawnFormationZones.ForEach(delegate (WaveSpawnFormationZoneComponent x)
						{
							x.Start();
							x.CurrentPawns.ForEach(pawn => this.OnPawnSpawned(pawn, pawn.GetComponent<PackComponent>()?.waveSpawnDescriptor));
						});

					}
					break;
				case WaveState.Running:

					var game = this.World.Root.GetComponent<MainCharacterManagerComponent>(true);
					// Wave time stops advancing while there is no game or player, or while a pawn
					// override is active.
					if (game == null || game.CharacterFollowed == null || _usePawnOverride)
						break;

					currentWaveTime += this.World.PhysicsDeltaTime;


					if (this.currentPawnDeathCount >= this.totalTaggedPawn)
					{
						// Going from the end keeps the indices valid if destroying a pawn removes
						// it from WavePawns.
						for (int i = this.WavePawns.Count - 1; i >= 0; i--)
						{
							this.WavePawns[i].Destroy();
						}
					}
					break;
				case WaveState.SpawnCompleted:

					game = this.World.Root.GetComponent<MainCharacterManagerComponent>(true);
					if (game == null || game.CharacterFollowed == null || _usePawnOverride)
						return;

					currentWaveTime += this.World.PhysicsDeltaTime;

					if (this.currentPawnDeathCount >= this.totalTaggedPawn)
					{
						WavePawns.ForEach(pawn => pawn.Destroy());
					}
					break;
				default:
					break;
			}

		}

		/// <summary>
		/// Starts the wave.
		/// </summary>
		/// <param name="go">Initiating game object.</param>
		public void StartWave(Ixtarex.Engine.GameObject go)
		{
			this.initiater = go;
			this.UpdateWaveSpawnDescriptors();
			this.SetWaveCompletion();

			// A single handler is shared by every spawn point and zone. Each call to StartWave
			// attaches it again, so each extra call adds one more count per reported death.
			EventHandler<DamageReceivedEventArgs> AIController_OnPawnDeath = delegate (object sender, DamageReceivedEventArgs args)
			  {
				  this.currentPawnDeathCount++;
			  };

			var enumerator = this.SpawnPoints.GetEnumerator();
			while (enumerator.MoveNext())
			{
				enumerator.Current.PawnDeathEvent += AIController_OnPawnDeath;
			}
			var enumeratorForm = this.SpawnFormationZones.GetEnumerator();
			while (enumeratorForm.MoveNext())
			{
				enumeratorForm.Current.PawnDeathEvent += AIController_OnPawnDeath;
			}

			// The state changes only after the handlers are attached, so the delay countdown never
			// runs against an unsubscribed spawner. "CurrentState" must match the property name.
			this.CurrentState = WaveState.WaitingToStart;
			this.Notify(this.CurrentState, "CurrentState");
		}

		#region Spawn

		/// <summary>
		/// True when the pawn is one this wave spawned and still tracks.
		/// </summary>
		internal bool HasPawn(Ixtarex.Engine.GameObject pawn)
		{
			return this.WavePawns.Contains(pawn);
		}

		/// <summary>
		/// A spawn point of the wave made its pawn: the wave tracks it and tells its listeners.
		/// </summary>
		void OnPawnSpawned(Ixtarex.Engine.GameObject pawn, WaveSpawnDescriptor spawnDescriptor)
		{
			this.currentPawnSpawnCount++;
			this.InitPawn(pawn, spawnDescriptor);
			if (this.PawnSpawnedEvent != null)
				this.PawnSpawnedEvent(this, new PawnEventArgs(spawnDescriptor != null && spawnDescriptor.IsTagged, pawn, spawnDescriptor));
		}

		void InitPawn(Ixtarex.Engine.GameObject pawn, WaveSpawnDescriptor spawnDescriptor)
		{
			this.WavePawns.Add(pawn);
			// The encounter tells its pawns when to wake up.
			CharacterComponent character = pawn.GetComponent<CharacterComponent>();
			if (character != null && this.Encounter != null)
				character.SetWakeUpTransmitter(this.Encounter);

			// In a first implementation, there was only "tagged" pawns.
			// We now track all pawns and not only the tagged one
			this.averageHealthRatio *= this.WavePawns.Count - 1;
			this.averageHealthRatio += 1;
			this.totalTaggedPawn++;
			this.averageHealthRatio /= this.WavePawns.Count;

			// We can register the pawn death only when we have the final total tagged pawn
			HealthComponent healthComp;
			// A pawn without a HealthComponent never reaches OnPawnDeath.
			if (pawn.TryGetComponent<HealthComponent>(out healthComp))
			{
				// Have to track both pawn death and buff added/removed while the wave is runnig. 
				healthComp.DeathEvent += this.OnPawnDeath;
			}

			if (pawn.GetComponent<BuffComponent>() != null)
				pawn.GetComponent<BuffComponent>().OnBuffRemoved += this.OnPawnBuffRemoved;

			if (pawn.GetComponent<BuffComponent>() != null)
				pawn.GetComponent<BuffComponent>().OnBuffAdded += this.OnPawnBuffAdded;
		}

		#endregion

		#region Event Handlers

		void OnPawnDeath(object sender, DamageReceivedEventArgs args)
		{
			Ixtarex.Engine.GameObject pawnGo = ((HealthComponent)sender).GameObject;

			//We can decrease the hp calculated earlier in function of the pawn received the fatal damage
			var percentageHp = 0;

			this.averageHealthRatio *= this.WavePawns.Count;
			this.averageHealthRatio -= percentageHp;
			// The pawn is still in WavePawns at this point (it is removed below), so Count - 1 is
			// the number left after this death.
			int remainingPawns = this.WavePawns.Count - 1;
			this.averageHealthRatio = remainingPawns > 0 ? this.averageHealthRatio / remainingPawns : 0;

			this.currentPawnDeathCount++;

			// The descriptor comes from a spawn point first, then from a pack. It is null if the
			// pawn has neither.
			WaveSpawnDescriptor pawnDescriptor = pawnGo.GetComponent<WaveSpawnPointComponent>()?.CurrentPawnDescriptor ??
												pawnGo.GetComponent<PackComponent>()?.waveSpawnDescriptor;

			if (pawnDescriptor != null && pawnDescriptor.IsTagged)
			{
				this.currentTaggedPawnDeathCount++;
			}

			this.WavePawns.Remove(pawnGo);

			// While eventHandlerLocked is set, the death handler stays attached to the pawn.
			if (!this.eventHandlerLocked)
				pawnGo.GetComponent<HealthComponent>().DeathEvent -= OnPawnDeath;

			if (this.PawnDeathEvent != null)
				this.PawnDeathEvent(this, new PawnEventArgs(pawnDescriptor != null && pawnDescriptor.IsTagged, pawnGo, pawnDescriptor));

			// Criteria are re-evaluated only after the counters and the pawn list reflect this
			// death.
			this.SetWaveCompletion();
		}

		void OnPawnBuffRemoved(object sender, BuffComponent.BuffEventArgs e)
		{
			if (this.PawnRemovedBuffEvent != null)
				this.PawnRemovedBuffEvent(this, e);

			// A buff removal can complete only the left-prespawn conditions. SetWaveCompletion
			// still checks the counts itself.
			if (this.completionCondition == WaveCompletionCondition.OneEnemyLeftPreSpawn || this.completionCondition == WaveCompletionCondition.AllEnemiesLeftPreSpawn)
				this.SetWaveCompletion();
		}

		void OnPawnBuffAdded(object sender, BuffComponent.BuffEventArgs e)
		{
			if (this.PawnAddedBuffEvent != null)
				this.PawnAddedBuffEvent(this, e);

			// A buff addition can complete only the has-spawned conditions.
			if (this.completionCondition == WaveCompletionCondition.OneEnemyHaveSpawned || this.completionCondition == WaveCompletionCondition.AllEnemiesHaveSpawned)
				this.SetWaveCompletion();
		}

		void OnPawnDamaged(object sender, DamageReceivedEventArgs e)
		{
			if (this.PawnDamagedEvent != null)
				this.PawnDamagedEvent(this, new PawnEventArgs(false, ((HealthComponent)sender).GameObject, null));
		}

		void OnPawnAIControllerPropertyChanged(Ixtarex.Engine.Component sender, string propertyName)
		{
			// Sanity check, since this is the only property that raises notification event.
			if (propertyName != "State") return;

			AIControllerComponent pawnController = sender as AIControllerComponent;

			// Unlike OnPawnDeath, this path leaves WavePawns and the health average untouched.
			if (pawnController.GetComponent<HealthComponent>()?.Alive == false)
			{
				this.currentPawnDeathCount++;
				this.WavePawns.Remove(pawnController.GameObject);
				WaveSpawnDescriptor pawnDescriptor = pawnController.GameObject.GetComponent<WaveSpawnPointComponent>()?.CurrentPawnDescriptor ??
														pawnController.GameObject.GetComponent<PackComponent>()?.waveSpawnDescriptor;
				if (pawnDescriptor != null && pawnDescriptor.IsTagged)
				{
					this.currentTaggedPawnDeathCount++;
				}

				if (this.PawnDeathEvent != null)
					this.PawnDeathEvent(this, new PawnEventArgs(pawnDescriptor != null && pawnDescriptor.IsTagged, pawnController.GameObject, pawnDescriptor));
			}
		}
		#endregion Event Handlers

		#region Completion
		/// <summary>
		/// Sets up the Wave completion event
		/// </summary>
		void SetWaveCompletion()
		{
			// Completion latches. Once met, later calls return early, so SendCompletedEvent is
			// raised at most once from here.
			if (this.CompletionConditionMet)
				return;

			bool allBaddiesByEncounterOut = false;

			// The encounter-wide check runs only when the encounter has a last wave. Otherwise
			// AllEncounterEnemiesDead cannot complete here.
			if (Encounter != null && Encounter.HasLastWave)
			{
				allBaddiesByEncounterOut = (BlackBoardComponent.GetBBFor(World.Root)?.get<string>("EncounterOut") == Encounter.GameObject.Name);
			}

			switch (this.completionCondition)
			{
				case WaveCompletionCondition.OneTaggedEnemyDead:
					this.CompletionConditionMet = (this.currentTaggedPawnDeathCount > 0);
					break;

				case WaveCompletionCondition.AllTaggedEnemyDead:
					this.CompletionConditionMet = (this.currentTaggedPawnDeathCount >= this.totalTaggedPawn);
					break;

				case WaveCompletionCondition.AllEnemiesDead:
					this.CompletionConditionMet = (this.currentPawnDeathCount >= this.totalPawnCount);
					break;
				case WaveCompletionCondition.PercentageOfEnemiesAreDead:
					// This is a float ratio compared with a 0..1 threshold: 3 of 4 dead gives
					// 0.75, which meets 0.75. With totalPawnCount 0, one death gives infinity and
					// completes, while zero deaths gives NaN and does not.
					this.CompletionConditionMet = (this.currentPawnDeathCount / ((float)this.totalPawnCount)) >= this.percentageOfDeadThreshold;
					break;
				case WaveCompletionCondition.OneEnemyHaveSpawned:
					this.CompletionConditionMet = (this.currentPawnSpawnCount >= 1);
					break;

				case WaveCompletionCondition.AllEnemiesHaveSpawned:
					this.CompletionConditionMet = (this.currentPawnSpawnCount >= this.totalPawnCount);
					break;

				case WaveCompletionCondition.OneTaggedEnemyHealthBelowTreshold:
					// Both health conditions compare the mean over tracked pawns with the
					// threshold, not each pawn separately.
					this.CompletionConditionMet = (this.averageHealthRatio <= this.healthRatioThreshold);
					break;

				case WaveCompletionCondition.AllTaggedEnemiesHealthBelowTreshold:
					this.CompletionConditionMet = (this.averageHealthRatio <= this.healthRatioThreshold);
					break;

				case WaveCompletionCondition.OneEnemyLeftPreSpawn:
					this.CompletionConditionMet = (this.currentPawnDeathCount >= 1);
					// The event is raised with no pawn and no descriptor, so listeners must accept
					// null.
					if (this.CompletionConditionMet && this.PawnDeathEvent != null)
						this.PawnDeathEvent(this, new PawnEventArgs(false, null, null));
					break;

				case WaveCompletionCondition.AllEnemiesLeftPreSpawn:
					this.CompletionConditionMet = (this.currentPawnDeathCount >= this.totalPawnCount);
					break;

				case WaveCompletionCondition.AllEncounterEnemiesDead:
					this.CompletionConditionMet = (allBaddiesByEncounterOut);
					break;

				default:
					break;
			}

			if (CompletionConditionMet)
				SendCompletedEvent();
		}

		/// <summary>
		/// Tells the wave's listeners that its completion condition is met.
		/// </summary>
		void SendCompletedEvent()
		{
			if (this.CompletionConditionMetEvent != null)
				this.CompletionConditionMetEvent(this, EventArgs.Empty);
		}
		#endregion

		#region Descriptors

		/// <summary>
		/// Updates the wave spawn descriptors.
		/// </summary>
		public void UpdateWaveSpawnDescriptors()
		{
			foreach (WaveSpawnPointComponent spawnPoint in this.SpawnPoints)
			{
				// Spawn points are moved under this wave's object. A point without a game object
				// is skipped.
				if (spawnPoint.GameObject != null && spawnPoint.GameObject.Parent != this.GameObject)
					spawnPoint.GameObject.Parent = this.GameObject;
			}

			// Check all SpawnPoints with the same location and name
			// If there is 2 or more SpawnPoint, assign PawnSpawnerMode type to ALL but the first one
			var doubleLocationNames = this.SpawnPoints.Where(sd => this.SpawnPoints.Count(x => x.Name == sd.Name && x.GameObject.WorldPosition == sd.GameObject.WorldPosition) >= 2);
			var prespawn = doubleLocationNames.Where(sd => doubleLocationNames.ToList().IndexOf(sd) > 0);
			prespawn.ToList().ForEach(spawnPoint => spawnPoint.SpawnMode = WaveComponent.SpawnModeType.Prespawn);
			// Totals count only pawns already tracked when this runs. The tagged total is reset to
			// match.
			this.totalPawnCount = this.WavePawns.Count;
			this.totalTaggedPawn = this.totalPawnCount;
		}

		#endregion

		[Scriptable]
		public void KillWaveEnemies()
		{
			WaveKillPawns();
		}

		/// <summary>
		/// Kills every live pawn of the wave; their deaths count as usual.
		/// </summary>
		void WaveKillPawns()
		{
			foreach (Ixtarex.Engine.GameObject pawn in this.WavePawns.ToList())
			{
				HealthComponent health = pawn != null ? pawn.GetComponent<HealthComponent>() : null;
				if (health != null && health.Alive)
					health.Kill();
			}
		}

		void ApplyEncounterPackName(System.Linq.IGrouping<string, WaveSpawnDescriptor> x)
		{
			// The pack name is set only when it differs. A failed set is logged with the current
			// wave entry, and the wave carries on.
			if (x.Key != this.Encounter.PackageName && false == this.Encounter.SetPackName(x.Key))
			{
				Ixtarex.Log.Error(string.Concat(new object[]
				{
					string.Format("Failed to set package name, trying to set [{0}] on [{1}]", x.Key, this.Encounter.PackageName),
					this.Encounter,
					" ",
					this.Encounter.Wave[this.Encounter.CurrentWaveIndex]
				}), "gameplay");
			}
		}

		void SetEncounterPackName(WaveSpawnDescriptor sd)
		{
			this.Encounter.PackageName = sd.encounterPackName;
		}

		void AddSpawnFormationZone(WaveSpawnDescriptor x)
		{
			// The zone is created under the wave's parent, not under the wave, and is placed by
			// the descriptor's transform.
			string file = GameApplication.FindDataFile(x.spawnFormationZone);
			if (file == null)
				return;
			GameObject zone;
			using (var stream = System.IO.File.OpenRead(file))
				zone = this.World.Instantiate(World.ReadTemplate(stream, file), this.GameObject.Parent);
			zone.WorldPosition = x.GameObject.WorldPosition;
			this.SpawnFormationZones.Add(zone.GetComponent<WaveSpawnFormationZoneComponent>(true));
		}

		GameRandom random;

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			return;
		}
	}
}
