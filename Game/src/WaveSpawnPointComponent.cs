using System;
using System.Collections.Generic;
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
			// The point spawns the pawns of the descriptor on its object.
			var descriptor = GameObject.GetComponent< WaveSpawnDescriptor >();
			if ( descriptor != null )
				this.pawnSpawner = new PawnSpawner( descriptor );
		}

		/// <summary>
		/// Most pawns the point spawns in one wave (a looping spawner sums its points').
		/// </summary>
		public int CharacterCountSpawnPerWaveMax { get; set; } = 1;

		/// <summary>
		/// Spawns count pawns of the character characterIdentifier at the point, one after the
		/// other, until the token is cancelled; descriptor (may be null) gives their faction.
		/// The level's cover points are not used (enableCoverPoints false).
		/// </summary>
		public Task< List< GameObject > > SummonPawn( WaveSpawnDescriptor descriptor , string characterIdentifier , int count , int spawnIndex , int coverPointIndex , bool enableCoverPoints , CoverPoint.CoverUsageStrategy coverUsageStrategy , bool playSpawnAnimation , bool applySpawnDelay , CancellationToken cancellationToken = default( CancellationToken ) )
		{
			var pawns = new List< GameObject >();
			for ( int i = 0 ; i < count && !cancellationToken.IsCancellationRequested ; i++ )
			{
				var pawn = PawnSpawner.SpawnPawn( World , descriptor ?? this.pawnSpawner?.SpawnDescriptor , characterIdentifier , GameObject.WorldPosition );
				if ( pawn != null )
					pawns.Add( pawn );
			}
			return Task.FromResult( pawns );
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
			this.pawnSpawner?.ResetSpawner( unregister );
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
			// A watched pawn's death is told to the wave.
			if ( monitorDeath && pawnSpawner.CurrentPawn != null && pawnSpawner.CurrentPawn.TryGetComponent< HealthComponent >( out var health ) )
				health.DeathEvent += ( sender , e ) => this.PawnDeathEvent?.Invoke( this , e );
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
	/// <summary>
	/// A level's cover point for spawned pawns; how pawns share the points.
	/// </summary>
	internal class CoverPoint
	{
		public enum CoverUsageStrategy
		{
			OnePerPoint
		}
	}

	/// <summary>
	/// A spawn point whose pawns are placed in the level beforehand: the wave pulls them in
	/// (enables the characters under the point) instead of spawning new ones.
	/// </summary>
	[Component( "Gameplay/Encounter/Wave Pull Pawn" , false )]
	internal class WavePullPawnComponent : Component
	{
		public Task Start( CancellationToken cancellationToken )
		{
			foreach ( var child in GameObject.Children )
			{
				if ( !cancellationToken.IsCancellationRequested && child.GetComponent< CharacterComponent >() != null )
					child.Enabled = true;
			}
			return Task.CompletedTask;
		}
	}
}
