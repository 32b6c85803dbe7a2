using System;
using Ixtarex.Engine;
using System.Threading.Tasks;
using Ixtarex.Templates;
using System.Threading;
using Ixtarex.Aspects;
using System.ComponentModel;
using Ixtarex.Sequences;
using Ixtarex.Logs;
using Component = Ixtarex.Engine.Component;

namespace Game
{
	[Scriptable]
	[Component( "Gameplay/Encounter/Wave Spawn Point" , false )]
	partial class WaveSpawnPointComponent : Component , IFastAccess
	{
		string spawnPointTeamName;
		bool availableForSpawn;

		GameDatabase gameDatabase;

		PawnSpawner pawnSpawner;

		/// <summary>
		/// Raised when a pawn of the point dies (the wave counts its deaths through it).
		/// </summary>
		public event EventHandler< DamageReceivedEventArgs > PawnDeathEvent;

		public string SpawnPointTeamName
		{
			set { this.spawnPointTeamName = value; }
		}

		[TemplateIgnore( true )]
		[Browsable( false )]
		public bool IsAvailable
		{
			set { this.availableForSpawn = value; }
		}

		[Scriptable]
		public GameObject CurrentPawn
		{
			// Reads through the spawner, so it changes as the spawner replaces its pawn.
			get { return this.pawnSpawner.CurrentPawn; }
		}

		public override void OnStart()
		{
			base.OnStart();
		}

		public override void OnStop()
		{
			// Stopping resets the spawner without unregistering it.
			this.ResetSpawner( false );
		}

		/// <summary>
		/// How the point spawns; the wave sets Prespawn on all but the first of the points that
		/// share a name and a place.
		/// </summary>
		[TemplateIgnore( true )]
		[Browsable( false )]
		public WaveComponent.SpawnModeType SpawnMode { get; set; }

		/// <summary>
		/// The descriptor of the pawn the point spawns.
		/// </summary>
		public WaveSpawnDescriptor CurrentPawnDescriptor
		{
			get { return this.pawnSpawner?.SpawnDescriptor; }
		}

		/// <summary>
		/// Starts spawning, watching the pawn's death, until the fight ends.
		/// </summary>
		public void Start()
		{
			_ = this.StartSpawn( true , FightManagerComponent.Instance != null ? FightManagerComponent.Instance.FightCancellationToken : CancellationToken.None );
		}

		/// <summary>
		/// The encounter the spawner belongs to: the nearest one on its object or above.
		/// </summary>
		EncounterComponent Encounter
		{
			get { return GameObject.GetNearestComponent< EncounterComponent >(); }
		}

		public void ResetSpawner( bool unregister = true )
		{
			this.pawnSpawner.ResetSpawner( unregister );
		}

		public WaveSpawnPointComponent()
		{
		}

		async Task< bool > StartSpawn( bool monitorDeath , CancellationToken cancellationToken )
		{
			// When a WavePullPawnComponent is present, it alone drives spawning. The spawner is
			// neither started nor stopped.
			if ( GameObject.TryGetComponent< WavePullPawnComponent >( out var wavePawnPullComponent ) )
			{
				await wavePawnPullComponent.Start( cancellationToken );
				return true;
			}

			await pawnSpawner.TwinStart();
			// Spawning stops only after TwinStart completes. A fault in TwinStart skips this step.
			this.pawnSpawner.PawnStopSpawning();
			return true;
		}

		void SetSpawnerPackName( PawnSpawner spawner )
		{
			spawner.SpawnDescriptor.encounterPackName = this.Encounter.PackageName;
		}

		void IFastAccess.SetFastValue( int token , int level , object value )
		{
			return;
		}
	}
}
