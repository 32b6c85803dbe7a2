using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Templates;
using System.Threading;
using Ixtarex.Aspects;
using System.ComponentModel;
using Ixtarex.Sequences;
using Ixtarex.Logs;
using Math = System.Math;

namespace Game
{
	[Component( "Gameplay/Encounter/Wave Spawn Formation Zone" , false )]
	partial class WaveSpawnFormationZoneComponent : FormationZoneComponent , IFastAccess
	{
		string spawnPointTeamName;
		bool m_IsAvailable;

		GameDatabase gameDatabase;
		FormationCalculationComponent formationCalculation;
		List< PawnSpawner > pawnSpawners;

		/// <summary>
		/// Raised when a pawn of the zone dies (the wave counts its deaths through it).
		/// </summary>
		public event EventHandler< DamageReceivedEventArgs > PawnDeathEvent;

		public string SpawnPointTeamName
		{
			set => this.spawnPointTeamName = value;
		}

		[TemplateIgnore( true )]
		[Browsable( false )]
		public bool IsAvailable
		{
			set => this.m_IsAvailable = value;
		}

		[Scriptable]
		public List< GameObject > CurrentPawns
		{
			// Builds a new list on every read and skips spawners that have no current pawn.
			get { return this.pawnSpawners.Where( spawner => spawner.CurrentPawn != null ).Select( spawner => spawner.CurrentPawn ).ToList(); }
		}

		public override void OnStart()
		{
			base.OnStart();
			// One spawner a pawn of each descriptor on the zone's object.
			this.pawnSpawners = GameObject.GetComponents< WaveSpawnDescriptor >()
				.SelectMany( descriptor => Enumerable.Range( 0 , Math.Max( 0 , descriptor.SpawnCount ) ).Select( i => new PawnSpawner( descriptor ) ) )
				.ToList();
		}

		/// <summary>
		/// The places of count pawns in the zone's formation: rows of ceil(sqrt(count)) slots
		/// MaxInterval apart (1 when unset), centred on the zone along X, the rows going back
		/// along -Z.
		/// </summary>
		Vector3[] ComputeSpawnGrids( int count )
		{
			var spacing = this.MaxInterval > 0 ? this.MaxInterval : 1f;
			var columns = Math.Max( 1 , (int)Math.Ceiling( Math.Sqrt( count ) ) );
			var origin = GameObject.WorldPosition;
			var grids = new Vector3[ count ];
			for ( var i = 0 ; i < count ; i++ )
			{
				var column = i % columns;
				var row = i / columns;
				grids[ i ] = new Vector3( origin.X + ( column - ( columns - 1 ) * 0.5f ) * spacing , origin.Y , origin.Z - row * spacing );
			}
			return grids;
		}

		/// <summary>
		/// The places of the zone's own pawn spawners.
		/// </summary>
		Vector3[] ComputeSpawnGrids()
		{
			return ComputeSpawnGrids( this.pawnSpawners.Count );
		}

		/// <summary>
		/// Spawns the descriptor's SpawnCount pawns in the zone's formation (places shuffled when
		/// asked) and keeps them as the zone's pawns.
		/// </summary>
		public Task< List< GameObject > > SummonPawnsInFormation( WaveSpawnDescriptor descriptor , bool shuffle )
		{
			var grids = ComputeSpawnGrids( Math.Max( 0 , descriptor.SpawnCount ) );
			if ( shuffle )
			{
				var random = new GameRandom();
				grids = grids.OrderBy( grid => random.Next( 0 , int.MaxValue ) ).ToArray();
			}

			var pawns = new List< GameObject >();
			foreach ( var grid in grids )
			{
				var spawner = new PawnSpawner( descriptor );
				spawner.CurrentPawn = PawnSpawner.SpawnPawn( World , descriptor , descriptor.CharacterIdentifier , grid );
				if ( spawner.CurrentPawn == null )
					continue;
				spawner.CurrentPawn.AddComponent( new PackComponent { waveSpawnDescriptor = descriptor } );
				this.pawnSpawners.Add( spawner );
				pawns.Add( spawner.CurrentPawn );
			}
			return Task.FromResult( pawns );
		}

		public override void OnStop()
		{
			// Stopping resets the spawners without unregistering them.
			this.ResetSpawners( false );
		}

		/// <summary>
		/// Starts spawning the zone's formation, watching the pawns' deaths, until the fight ends.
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

		/// <summary>
		/// Destroys the pawns the zone's spawners hold.
		/// </summary>
		public void ClearPawns()
		{
			if ( this.pawnSpawners == null )
				return;

			foreach ( var spawner in this.pawnSpawners )
			{
				if ( spawner.CurrentPawn == null )
					continue;
				spawner.CurrentPawn.Destroy();
				spawner.CurrentPawn = null;
			}
		}

		public void ResetSpawners( bool unregister = true )
		{
			this.pawnSpawners.ForEach( spawner => spawner.ResetSpawner( unregister ) );
		}

		public WaveSpawnFormationZoneComponent()
		{
		}

		async Task< bool > StartSpawn( bool monitorDeath , CancellationToken cancellationToken )
		{
			var spawnGrids = ComputeSpawnGrids();

			var spawnTasks = new List< Task< bool > >();

			// Spawners and grids are paired by index, and extras on either side are ignored.
			// Example: 5 spawners and 3 grids start 3 spawners, but all 5 are stopped afterwards.
			for ( var i = 0 ; i < ( Math.Min( this.pawnSpawners.Count, spawnGrids.Length ) ) ; i++ )
			{
				spawnTasks.Add( pawnSpawners[i].TwinStart( spawnGrids[i] ) );
			}

			// If any spawn task faults, WhenAll rethrows and the stop step below is skipped.
			await Task.WhenAll( spawnTasks );

			// A watched pawn's death is told to the wave.
			if ( monitorDeath )
			{
				foreach ( var spawner in this.pawnSpawners )
				{
					if ( spawner.CurrentPawn != null && spawner.CurrentPawn.TryGetComponent< HealthComponent >( out var health ) )
						health.DeathEvent += ( sender , e ) => this.PawnDeathEvent?.Invoke( this , e );
				}
			}

			this.pawnSpawners.ForEach( spawner => spawner.PawnStopSpawning() );

			return true;
		}

		void SetSpawnerPackName( PawnSpawner spawner )
		{
			// Copies the encounter's current pack name onto the spawner's descriptor.
			spawner.SpawnDescriptor.encounterPackName = this.Encounter.PackageName;
		}

		void IFastAccess.SetFastValue( int token , int level , object value )
		{
			return;
		}
	}
}
