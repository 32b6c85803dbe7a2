/*
 * Builds per-champion battle totals on a multiplayer server, keyed by each character's
 * CharacterSpawnInfo: damage dealt (plus damage its shields prevented), healing dealt, damage
 * received, and how long each buff the character applied lasted. OnStart stores the instance in a
 * static field. On the server only, it then creates the report dictionary and subscribes to the
 * fight-over, champion respawn, party spawn and player creation and destruction events; OnStop
 * removes those same subscriptions. Spawned and co-op characters go through RegisterCharacter,
 * whose seven combat handlers add into the reports. A character's handlers are removed when it
 * dies with spawn info, when its player leaves, or when its player changes character.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Game
{
    [Ixtarex.Engine.ComponentAttribute( "Gameplay/Battle Report", false)]
    public class BattleReportComponent : Component
    {
        public class ChampionReport
        {
            public float Damage { get; set; }
            public float Heal { get; set; }
            public float DmgReceived { get; set; }
            /// <summary>
            /// For each buff, holds the world time it was applied while it is active, and how long
            /// it lasted once it has been removed. Stays null until the first buff of this champion
            /// is recorded.
            /// </summary>
            public Dictionary<BuffData, Time> Buffs { get; set; }
        }

        /// <summary>
        /// The last instance to run OnStart; read by the static GetPlayerBattleReport.
        /// </summary>
        private static BattleReportComponent current;

        private FightManagerComponent fightManager;
        /// <summary>
        /// The character object currently registered for each co-op player, or null while the
        /// player has none. Used to unsubscribe the right character when it changes or when the
        /// player leaves.
        /// </summary>
        private Dictionary<PlayerComponent, GameObject> coopPlayersCharacters = new Dictionary<PlayerComponent, GameObject>();

        [TemplateIgnoreAttribute(true)]
        [System.ComponentModel.Browsable(false)]
        [SyncReliableAttribute( false, -1, SyncAttribute.DirtyAttributeMode.Manual )]
        public Dictionary<CharacterSpawnInfo, ChampionReport> ChampionReports
        {
            [MethodImpl( MethodImplOptions.NoInlining )]
            private set;
            [MethodImpl( MethodImplOptions.NoInlining )]
            get;
        }

        /// <summary>
        /// The reports of the players' champions in the running fight.
        /// </summary>
        public static Dictionary<CharacterSpawnInfo, ChampionReport> GetPlayerBattleReport()
        {
            // Throws if no BattleReportComponent has started yet. Returns null when the started
            // one is not on a multiplayer server, because the dictionary is only created there.
            return current.ChampionReports;
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public override void OnStart()
        {
            current = this;
            // Everything below runs only on the server. On other roles ChampionReports stays null
            // and nothing is recorded.
            if ( new Util.ApplicationRole( World ).IsMultiplayerServer )
            {
                ChampionReports = new Dictionary<CharacterSpawnInfo, ChampionReport>();
                fightManager.FightOverEvent += OnFightOver;

                // Only components on the root object whose IsChampion is true are watched for
                // respawns.
                var guildWarSpawners = GameObject.Root().GetComponents<GuildWarSpawnerComponent>().Where( ( GuildWarSpawnerComponent x ) => { return x.IsChampion; } );
                foreach ( var spawnerComp in guildWarSpawners )
                {
                    spawnerComp.CharacterRespawnedEvent += OnPlayerCharacterRespawned;
                }

                World.Root.AddHandler(PlayerComponent.PlayerCreationEvent, OnPlayerCreated);
                World.Root.AddHandler(PlayerComponent.PlayerDestructionEvent, OnPlayerDestroyed);

                PlayerPartySpawnerComponent partySpawner = GameObject.Root().GetComponent<PlayerPartySpawnerComponent>();
                if ( partySpawner != null )
                {
                    partySpawner.PlayerPartySpawnedEvent += OnPlayerPartySpawned;
                }
            }
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public override void OnStop()
        {
            // Uses the same role test as OnStart, so it removes only subscriptions that were
            // actually made.
            if ( new Util.ApplicationRole( World ).IsMultiplayerServer )
            {
                fightManager.FightOverEvent -= OnFightOver;

                var guildWarSpawners = GameObject.Root().GetComponents<GuildWarSpawnerComponent>().Where( ( GuildWarSpawnerComponent x ) => { return x.IsChampion; } );
                foreach ( var spawnerComp in guildWarSpawners )
                {
                    spawnerComp.CharacterRespawnedEvent -= OnPlayerCharacterRespawned;
                }

                World.Root.RemoveHandler(PlayerComponent.PlayerCreationEvent, OnPlayerCreated);
                World.Root.RemoveHandler(PlayerComponent.PlayerDestructionEvent, OnPlayerDestroyed);

                PlayerPartySpawnerComponent partySpawner = GameObject.Root().GetComponent<PlayerPartySpawnerComponent>();
                if ( partySpawner != null )
                {
                    partySpawner.PlayerPartySpawnedEvent -= OnPlayerPartySpawned;
                }
            }
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void OnFightOver( object sender, FightOverEventArgs e )
        {
            // Adds an empty report for each player-faction character that has spawn info but no
            // report yet, so a champion that never dealt or took damage still appears. Existing
            // totals are left unchanged.
            foreach ( CharacterComponent character in fightManager.PlayerFaction.CharactersInTheFaction )
            {
                CharacterSpawnInfo info = character.GameObject.GetComponent<CharacterSpawnInfo>();
                if ( info != null )
                {
                    if ( !ChampionReports.ContainsKey( info ) )
                    {
                        ChampionReports[ info ] = new ChampionReport();
                    }
                }
            }
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void OnPlayerPartySpawned( object sender, PlayerPartySpawnedEventArgs args )
        {
            foreach ( var member in args.SpawnedCharacters )
            {
                CharacterComponent character = member.GetComponent<CharacterComponent>();
                RegisterCharacter( character.GameObject );
            }
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void OnPlayerCharacterRespawned( object sender, GuildWarSpawnerComponent.CharacterSpawnedEventArgs e )
        {
            CharacterComponent character = e.Character.GetComponent<CharacterComponent>();

            // A respawn replaces this spawn's report with a fresh one, dropping its earlier totals
            // and buff times before the new character is registered.
            ChampionReports[ e.SpawnInfo ] = new ChampionReport();

            RegisterCharacter( character.GameObject );
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        internal void RegisterCharacter( GameObject characterGO )
        {
            CharacterComponent character = characterGO.GetComponent<CharacterComponent>();

            // UnregisterCharacter removes exactly these seven handlers; a handler added here needs
            // a matching removal there.
            character.Health.DeathEvent += CharacterDeath;
            character.Health.DamageReceivedEvent += OnCharacterDamageReceived;
            character.DamageDealtEvent += OnCharacterDamageDealt;
            character.HealDealtEvent += OnCharacterHealDealt;
            character.ShieldPreventDamageEvent += OnCharacterShieldPreventedDamage;
            character.BuffAppliedByCharacterWasAddedEvent += OnBuffCreatedByCharacterWasAdded;
            character.BuffAppliedByCharacterWasRemovedEvent += OnBuffCreatedByCharacterWasRemoved;
        }

        /// <summary>
        /// The characters of the level when the report starts, added to the list.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        public void GetStartingCharacters( ref List<CharacterComponent> characters )
        {
            // Appends every CharacterComponent under the world root to the caller's list without
            // clearing it first.
            characters.AddRange( World.Root.GetComponentsInChildren<CharacterComponent>() );
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void UnregisterCharacter( CharacterComponent character )
        {
            character.Health.DeathEvent -= CharacterDeath;
            character.Health.DamageReceivedEvent -= OnCharacterDamageReceived;
            character.DamageDealtEvent -= OnCharacterDamageDealt;
            character.HealDealtEvent -= OnCharacterHealDealt;
            character.ShieldPreventDamageEvent -= OnCharacterShieldPreventedDamage;
            character.BuffAppliedByCharacterWasAddedEvent -= OnBuffCreatedByCharacterWasAdded;
            character.BuffAppliedByCharacterWasRemovedEvent -= OnBuffCreatedByCharacterWasRemoved;
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void CharacterDeath( object sender, DamageReceivedEventArgs e )
        {
            // Only characters with spawn info are marked dead and unsubscribed. Characters without
            // it keep their handlers.
            // The character's health tells its death.
            CharacterComponent character = ((Component)sender).GameObject.GetComponent<CharacterComponent>();
            CharacterSpawnInfo info = character.GameObject.GetComponent<CharacterSpawnInfo>();
            if ( info != null )
            {
                info.HasDied = true;

                //stop registering the events
                UnregisterCharacter( character );
            }
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void OnCharacterDamageDealt( object sender, DamageDealtEventArgs e )
        {
            var characterDealingDamage = sender as CharacterComponent;
            CharacterSpawnInfo info = characterDealingDamage.GameObject.GetComponent<CharacterSpawnInfo>();
            // Each combat handler follows the same pattern: characters without CharacterSpawnInfo
            // are ignored, a missing report is created on first use, and the amount is then added
            // to one total.
            if ( info != null )
            {
                if ( !ChampionReports.ContainsKey( info ) )
                    ChampionReports[ info ] = new ChampionReport();

                ChampionReports[ info ].Damage += e.Amount;
            }
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void OnCharacterDamageReceived( object sender, DamageReceivedEventArgs e )
        {
            // Damage received is raised by the HealthComponent rather than the character, so the
            // spawn info is read from the health component's object.
            CharacterSpawnInfo info = ( sender as HealthComponent ).GameObject.GetComponent<CharacterSpawnInfo>();
            if ( info != null )
            {
                if ( !ChampionReports.ContainsKey( info ) )
                    ChampionReports[ info ] = new ChampionReport();

                ChampionReports[ info ].DmgReceived += e.Amount;
            }
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void OnCharacterHealDealt( object sender, HealDealtEventArgs e )
        {
            var characterDealingDamage = sender as CharacterComponent;
            CharacterSpawnInfo info = characterDealingDamage.GameObject.GetComponent<CharacterSpawnInfo>();
            if ( info != null )
            {
                if ( !ChampionReports.ContainsKey( info ) )
                    ChampionReports[ info ] = new ChampionReport();

                ChampionReports[ info ].Heal += e.Amount;
            }

        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void OnCharacterShieldPreventedDamage( object sender, float e )
        {
            var characterDealingDamage = sender as CharacterComponent;
            CharacterSpawnInfo info = characterDealingDamage.GameObject.GetComponent<CharacterSpawnInfo>();
            if ( info != null )
            {
                if ( !ChampionReports.ContainsKey( info ) )
                    ChampionReports[ info ] = new ChampionReport();

                // Damage a shield prevented goes into the same Damage total as damage dealt. For
                // example, 30 dealt plus 20 absorbed gives Damage 50.
                ChampionReports[ info ].Damage += e;
            }
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void OnBuffCreatedByCharacterWasAdded( CharacterComponent character, BuffData buff )
        {
            CharacterSpawnInfo info = character.GameObject.GetComponent<CharacterSpawnInfo>();
            // Records the buff only while the spawn info still refers to a character that has a
            // game object.
            if ( info != null && info.Character != null && info.Character.GameObject != null )
            {
                if ( !ChampionReports.ContainsKey( info ) )
                {
                    ChampionReports[ info ] = new ChampionReport { Buffs = new Dictionary<BuffData, Time>() };
                }
                else
                {
                    // A report created by another handler has null Buffs, so the dictionary is
                    // created here when it is first needed.
                    if ( ChampionReports[ info ].Buffs == null )
                        ChampionReports[ info ].Buffs = new Dictionary<BuffData, Time>();
                }

                // Stores the start time. Adding the same buff again overwrites it with the newer
                // time.
                ChampionReports[ info ].Buffs[ buff ] = new Time( World.TotalTime );
            }

        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void OnBuffCreatedByCharacterWasRemoved( CharacterComponent character, BuffData buff )
        {
            CharacterSpawnInfo info = character.GameObject.GetComponent<CharacterSpawnInfo>();
            if ( info != null )
            {
                // A removal with no recorded start, including on a non-server where
                // ChampionReports is null, is ignored.
                if ( ChampionReports == null || !ChampionReports.ContainsKey( info ) || ChampionReports[ info ].Buffs == null || !ChampionReports[ info ].Buffs.ContainsKey( buff ) )
                {
                    return;
                }
                // Replaces the start time with the elapsed time. For example, a buff added at
                // TotalTime 10 and removed at 14 leaves 4.
                ChampionReports[ info ].Buffs[ buff ] = new Time( World.TotalTime - ChampionReports[ info ].Buffs[ buff ] );
            }
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void OnPlayerCreated( IRoutedEventNode sender, PlayerEventArgs e )
        {
            AddCoopPlayer( e.Player );
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void OnPlayerDestroyed( IRoutedEventNode sender, PlayerEventArgs e )
        {
            RemoveCoopPlayer( e.Player );
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void AddCoopPlayer( PlayerComponent player )
        {
            // Stores the player's current character, or null, before registering it, so a later
            // change or removal knows which character to unsubscribe.
            GameObject coopPlayerCharacter = coopPlayersCharacters[ player ] = player.Character != null ? player.Character.GameObject : null;
            if ( coopPlayerCharacter != null )
            {
                RegisterCharacter( coopPlayerCharacter );
            }
            player.CharacterChangedEvent += COOPPlayerCharacterChanged;
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void RemoveCoopPlayer( PlayerComponent player )
        {
            // The indexer throws for a player that was never added through AddCoopPlayer.
            if ( coopPlayersCharacters[ player ] != null )
            {
                UnregisterCharacter( coopPlayersCharacters[ player ].GetComponent<CharacterComponent>() );
            }
            player.CharacterChangedEvent -= COOPPlayerCharacterChanged;
            coopPlayersCharacters.Remove( player );
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void COOPPlayerCharacterChanged( object sender, GameObject e )
        {
            // Unsubscribes the previous character before storing and registering the new one, so a
            // swap never leaves both hooked. The sender must be a tracked PlayerComponent, or the
            // indexer throws.
            if ( coopPlayersCharacters[ sender as PlayerComponent ] != null )
            {
                UnregisterCharacter( coopPlayersCharacters[ sender as PlayerComponent ].GetComponent<CharacterComponent>() );
            }
            coopPlayersCharacters[ sender as PlayerComponent ] = e;
            if ( e != null )
            {
                RegisterCharacter( e );
            }
        }
    }
}
