/*
 * Plays announcer voice lines for a MOBA match by turning game events into calls to AudioManager
 * with sound names set on this component. OnStart subscribes to the nearest MultiplayerComponent's
 * first-frame, countdown and game-start events. When the ping, fight and resource-distributor
 * components sit on that same object, it also hooks their ping, round-over and kill-notification
 * events, and it always registers spawn and death handlers on World.Root. OnStop removes the same
 * handlers. One-shot announcements, such as first blood, the first minion wave and the first super
 * minion per lane, are guarded by flags and a lane set that are only ever set or added to, so each
 * plays at most once for the component's lifetime.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Ixtarex.Aspects;
using Ixtarex.Templates;



namespace Game
{
    [KeepInHeadlessMode(false)]
    [Component("MOBA/MOBA Announcer", true)]
    class MOBAAnnouncerComponent : Component, IFastAccess
    {
        #region Sounds
        /// <summary>
        /// Sound names set from outside, each kept in the matching underscored field below; where a
        /// property has a getter it is private, so only this class reads the value.
        /// </summary>
        [SoundAttribute]
        public string Welcome { private get { return Welcome_; } set { Welcome_ = value; } }
        [SoundAttribute]
        public string BattleStart { private get { return BattleStart_; } set { BattleStart_ = value; } }
        [SoundAttribute]
        public string MinionCountdown { private get { return MinionCountdown_; } set { MinionCountdown_ = value; } }
        [SoundAttribute]
        public string FirstMinionWave { private get { return FirstMinionWave_; } set { FirstMinionWave_ = value; } }
        [SoundAttribute]
        public string FirstSiegeMinion { private get { return FirstSiegeMinion_; } set { FirstSiegeMinion_ = value; } }
        [SoundAttribute]
        public string FirstSuperMinionOnALane { private get { return FirstSuperMinionOnALane_; } set { FirstSuperMinionOnALane_ = value; } }
        [SoundAttribute]
        public string FirstEnemySuperMinion { private get { return FirstEnemySuperMinion_; } set { FirstEnemySuperMinion_ = value; } }
        [SoundAttribute]
        public string FirstBlood { private get { return FirstBlood_; } set { FirstBlood_ = value; } }
        [SoundAttribute]
        public string PlayerKillsEnemyChampion { private get { return PlayerKillsEnemyChampion_; } set { PlayerKillsEnemyChampion_ = value; } }
        [SoundAttribute]
        public string AllyKillsEnemyChampion { private get { return AllyKillsEnemyChampion_; } set { AllyKillsEnemyChampion_ = value; } }
        [SoundAttribute]
        public string AllyKilled { private get { return AllyKilled_; } set { AllyKilled_ = value; } }
        [SoundAttribute]
        public string PlayerKilled { private get { return PlayerKilled_; } set { PlayerKilled_ = value; } }
        [SoundAttribute]
        public string EnemyTowerDestroyed { set { EnemyTowerDestroyed_ = value; } }
        [SoundAttribute]
        public string AllyTowerLowHP { private get { return AllyTowerLowHP_; } set { AllyTowerLowHP_ = value; } }
        [SoundAttribute]
        public string AllyTowerUnderAttack { private get { return AllyTowerUnderAttack_; } set { AllyTowerUnderAttack_ = value; } }
        [SoundAttribute]
        public string AllyTowerDestroyed { set { AllyTowerDestroyed_ = value; } }
        [SoundAttribute]
        public string AllyCoreUnderAttack { private get { return AllyCoreUnderAttack_; } set { AllyCoreUnderAttack_ = value; } }
        [SoundAttribute]
        public string AllyCoreLowHP { private get { return AllyCoreLowHP_; } set { AllyCoreLowHP_ = value; } }
        [SoundAttribute]
        public string AllyCoreDestroyed { set { AllyCoreDestroyed_ = value; } }
        [SoundAttribute]
        public string EnemyCoreDestroyed { set { EnemyCoreDestroyed_ = value; } }
        [SoundAttribute]
        public string MatchWon { private get { return MatchWon_; } set { MatchWon_ = value; } }
        [SoundAttribute]
        public string MatchLost { private get { return MatchLost_; } set { MatchLost_ = value; } }
        [SoundAttribute]
        public string ScorpionKilledByAllies { set { ScorpionKilledByAllies_ = value; } }
        [SoundAttribute]
        public string ScorpionKilledByEnemies { set { ScorpionKilledByEnemies_ = value; } }
        [SoundAttribute]
        public string ScorpionSpawnFirstTime { set { ScorpionSpawnFirstTime_ = value; } }
        [SoundAttribute]
        public string ScorpionRespawn { set { ScorpionRespawn_ = value; } }
        [SoundAttribute]
        public string SpiritGuardianKilledByAllies { set { SpiritGuardianKilledByAllies_ = value; } }
        [SoundAttribute]
        public string SpiritGuardianJungleSpawnFirstTime { set { SpiritGuardianJungleSpawnFirstTime_ = value; } }
        [SoundAttribute]
        public string SpiritGuardianJungleRespawn { set { SpiritGuardianJungleRespawn_ = value; } }
        [SoundAttribute]
        public string SpiritGuardianAllySpawn { private get { return SpiritGuardianAllySpawn_; } set { SpiritGuardianAllySpawn_ = value; } }
        [SoundAttribute]
        public string SpiritGuardianEnemySpawn { private get { return SpiritGuardianEnemySpawn_; } set { SpiritGuardianEnemySpawn_ = value; } }
        [SoundAttribute]
        public string SpiritGuardianLaneKilled { set { SpiritGuardianLaneKilled_ = value; } }
        [SoundAttribute]
        public string DoubleKill { set { DoubleKill_ = value; } }
        [SoundAttribute]
        public string TripleKill { set { TripleKill_ = value; } }
        [SoundAttribute]
        public string QuadKill { set { QuadKill_ = value; } }
        [SoundAttribute]
        public string PentaKill { set { PentaKill_ = value; } }
        [SoundAttribute]
        public string WipeoutAlly { private get { return WipeoutAlly_; } set { WipeoutAlly_ = value; } }
        [SoundAttribute]
        public string WipeoutEnemy { private get { return WipeoutEnemy_; } set { WipeoutEnemy_ = value; } }
        [SoundAttribute]
        public string Killstreak3 { private get { return Killstreak3_; } set { Killstreak3_ = value; } }
        [SoundAttribute]
        public string Killstreak4 { private get { return Killstreak4_; } set { Killstreak4_ = value; } }
        [SoundAttribute]
        public string Killstreak5 { private get { return Killstreak5_; } set { Killstreak5_ = value; } }
        [SoundAttribute]
        public string Killstreak6 { private get { return Killstreak6_; } set { Killstreak6_ = value; } }
        [SoundAttribute]
        public string Killstreak7 { private get { return Killstreak7_; } set { Killstreak7_ = value; } }
        [SoundAttribute]
        public string ShortKillstreakEnded { set { ShortKillstreakEnded_ = value; } }
        [SoundAttribute]
        public string LongKillstreakEnded { set { LongKillstreakEnded_ = value; } }
        [SoundAttribute]
        public string PlayerPingAttack { private get { return PlayerPingAttack_; } set { PlayerPingAttack_ = value; } }
        [SoundAttribute]
        public string PlayerPingDefense { private get { return PlayerPingDefense_; } set { PlayerPingDefense_ = value; } }
        [SoundAttribute]
        public string PlayerPingGather { private get { return PlayerPingGather_; } set { PlayerPingGather_ = value; } }
        #endregion

        public float LowHealthRatio { private get { return LowHealthRatio_; } set { LowHealthRatio_ = value; } }
        public Time TowerUnderAttackCooldown { private get; set; }

        /// <summary>
        /// Serves two roles: the sound played when a HeroSlith spawns, and the key passed to
        /// HasHeroSpecificSound to recognise a spawning siege minion.
        /// </summary>
        public string SiegeMinionHeroID { private get { return SiegeMinionHeroID_; } set { SiegeMinionHeroID_ = value; } }

        /// <summary>
        /// The match's announcer settings (set by the template): whether the battle-start line
        /// plays, whether only the player's own deaths are announced to its team, the voice line
        /// the match start stops, the names of the tower, core and neutral spawners (the objects
        /// their buildings and spirits spawn under).
        /// </summary>
        public bool AllowBattleStartAnnouncer { private get; set; }
        public bool DontPlayEnemyChampionsKillAllyExceptPlayer { private get; set; }
        public string VoiceBattleOpening { private get; set; }
        public string TowerSpawnerName { private get; set; }
        public string CoreSpawnerName { private get; set; }
        public string EnemyNeutralSpawner1Name { private get; set; }
        public string EnemyNeutralSpawner2Name { private get; set; }
        public string EnemyNeutralSpawner3Name { private get; set; }
        public string PlayerNeutralSpawner1Name { private get; set; }
        public string PlayerNeutralSpawner2Name { private get; set; }
        public string PlayerNeutralSpawner3Name { private get; set; }
        /// <summary>
        /// Like SiegeMinionHeroID, it is both the sound played for HeroDaHakka or HeroMagus spawns
        /// and the key HasHeroSpecificSound uses to recognise super minions.
        /// </summary>
        public string SuperMinionHeroID { private get { return SuperMinionHeroID_; } set { SuperMinionHeroID_ = value; } }

        private string Welcome_;
        private string BattleStart_;
        private string MinionCountdown_;
        private string FirstMinionWave_;
        private string FirstSiegeMinion_;
        private string FirstSuperMinionOnALane_;
        private string FirstEnemySuperMinion_;
        private string FirstBlood_;
        private string PlayerKillsEnemyChampion_;
        private string AllyKillsEnemyChampion_;
        private string AllyKilled_;
        private string PlayerKilled_;
        private string EnemyTowerDestroyed_;
        private string AllyTowerLowHP_;
        private string AllyTowerUnderAttack_;
        private string AllyTowerDestroyed_;
        private string AllyCoreUnderAttack_;
        private string AllyCoreLowHP_;
        private string AllyCoreDestroyed_;
        private string EnemyCoreDestroyed_;
        private string MatchWon_;
        private string MatchLost_;
        private string ScorpionKilledByAllies_;
        private string ScorpionKilledByEnemies_;
        private string ScorpionSpawnFirstTime_;
        private string ScorpionRespawn_;
        private string SpiritGuardianKilledByAllies_;
        private string SpiritGuardianJungleSpawnFirstTime_;
        private string SpiritGuardianJungleRespawn_;
        private string SpiritGuardianAllySpawn_;
        private string SpiritGuardianEnemySpawn_;
        private string SpiritGuardianLaneKilled_;
        private string DoubleKill_;
        private string TripleKill_;
        private string QuadKill_;
        private string PentaKill_;
        private string WipeoutAlly_;
        private string WipeoutEnemy_;
        private string Killstreak3_;
        private string Killstreak4_;
        private string Killstreak5_;
        private string Killstreak6_;
        private string Killstreak7_;
        private string ShortKillstreakEnded_;
        private string LongKillstreakEnded_;
        private string PlayerPingAttack_;
        private string PlayerPingDefense_;
        private string PlayerPingGather_;
        private float LowHealthRatio_;
        private string SiegeMinionHeroID_;
        private string SuperMinionHeroID_;

        /// <summary>
        /// Null when no MultiplayerComponent is near; every owner test then compares against null,
        /// so only characters whose Controller is null count as the player's.
        /// </summary>
        MultiplayerComponent multiplayer;

        PingComponent pingComponent;
        FightManagerComponent fightManager;

        MOBAResourceDistributorComponent mobaResourceDistributor;

        /// <summary>
        /// Gates FirstBlood and is only ever set to true, inside ChampionKilled.
        /// </summary>
        bool firstSkillHappened = false;
        bool firstMinionWaveSpawned = false;
        bool firstSiegeMinionSpawned = false;
        bool firstEnemySuperMinionSpawned = false;
        /// <summary>
        /// Lanes that have already announced a super minion of the player's; a spawn with no lane
        /// is tracked as a single null entry.
        /// </summary>
        HashSet<LaneComponent> firstSuperMinionsOnEachLane = new HashSet<LaneComponent>();

        // for scorpion
        bool firstScorpionSpawned = false;

        // for spirit guardian
        bool firstSpiritGuardianSpawned = false;

        public override void OnStart()
        {
            // Every later lookup and subscription that depends on the multiplayer object hangs off
            // this result.
            this.multiplayer = GameObject.GetNearestComponent<MultiplayerComponent>();

            if(multiplayer != null)
            {
                // Welcome first countdown event
                multiplayer.OnMultiplayerFirstFrameProcessed += this.MultiplayerFirstFrameProcessedEvent;
                
                multiplayer.OnCountdownUpdate += this.MultiplayerCountdownUpdateEvent;
                multiplayer.OnStartMultiplayerGame += this.OnStartMultiplayerGame;

                // Looked up on the multiplayer object itself, so these are never hooked without
                // it; the fields keep the references so OnStop can unsubscribe the same instances.
                pingComponent = multiplayer.GetComponent<PingComponent>();
                if(pingComponent != null)
                {
                    pingComponent.MOBAPingEvent += this.PingEvent;
                }

                fightManager = multiplayer.GetComponent<FightManagerComponent>();
                if(fightManager != null)
                {
                    fightManager.FightRoundOverEvent += this.FightOverEvent;
                }

                mobaResourceDistributor = multiplayer.GetComponent<MOBAResourceDistributorComponent>();
                if(mobaResourceDistributor != null)
                {
                    mobaResourceDistributor.KillNotificationEvent += this.ChampionKilled;
                }
            }

            // Added whether or not multiplayer exists, so spawn and death announcements do not
            // depend on it.
            World.Root.AddHandler(CharacterComponent.CharacterSpawnedEvent, this.CharacterSpawnedEvent);
            World.Root.AddHandler(CharacterComponent.CharacterDeathEvent, this.CharacterDeathEvent);
        }

        public override void OnStop()
        {
            // Undoes each OnStart subscription; any component left null at start is skipped here
            // as well.
            if(multiplayer != null)
            {
                multiplayer.OnMultiplayerFirstFrameProcessed -= this.MultiplayerFirstFrameProcessedEvent;
                multiplayer.OnCountdownUpdate -= this.MultiplayerCountdownUpdateEvent;
                multiplayer.OnStartMultiplayerGame -= this.OnStartMultiplayerGame;
            }

            if(pingComponent != null)
            {
                pingComponent.MOBAPingEvent -= this.PingEvent;
            }

            if(fightManager != null)
            {
                fightManager.FightRoundOverEvent -= this.FightOverEvent;
            }

            if(mobaResourceDistributor != null)
            {
                mobaResourceDistributor.KillNotificationEvent -= this.ChampionKilled;
            }

            // The routed handlers sit on the level root, which outlives the announcer.
            World.Root.RemoveHandler(CharacterComponent.CharacterSpawnedEvent, this.CharacterSpawnedEvent);
            World.Root.RemoveHandler(CharacterComponent.CharacterDeathEvent, this.CharacterDeathEvent);
        }

        /// <summary>
        /// Plays Welcome, the sound MultiplayerCountdownUpdateEvent later checks before it allows
        /// BattleStart.
        /// </summary>
        private void MultiplayerFirstFrameProcessedEvent(object sender, EventArgs e)
        {
            // Welcome sound
            AudioManager.Instance.PlaySound(Welcome);
        }

        private void MultiplayerCountdownUpdateEvent(object sender, MultiplayerComponent.CountdownUpdateEvent e)
        {
            // When the countdown ends, BattleStart plays only if no Welcome instance is still
            // sounding and AllowBattleStartAnnouncer is set. Otherwise MinionCountdown plays on
            // any update whose new value is exactly 30, so it sounds once per such update, e.g.
            // not at all when a tick jumps from 31 to 29.
            if (e.RoundCountdownEnded)
            {
                // Battle start sound
                // BattleStart sound only plays when all first sounds have already finished playing
                if(!AudioManager.Instance.IsAnySoundPlaying(Welcome) &&
                this.AllowBattleStartAnnouncer)
                {
                    AudioManager.Instance.PlaySound(BattleStart);
                }
            }
            else if (e.NewValue == 30)
            {
                // Minion countdown
                AudioManager.Instance.PlaySound(MinionCountdown);
            }
        }

        private void OnStartMultiplayerGame(object sender, EventArgs e)
        {
            // Cuts off an instance of the voice line named by VoiceBattleOpening as the game
            // begins.
            AudioManager.Instance.StopOneOf(this.VoiceBattleOpening);
        }

        /// <summary>
        /// ObjectBadPing maps to the attack line and ObjectGoodPing to the defense line; every
        /// other ping type falls through to the gather line.
        /// </summary>
        private void PingEvent(object sender, PingComponent.MOBAPingEventArgs e)
        {
            if (e.PingType == MOBAPingType.ObjectBadPing)
            {
                AudioManager.Instance.PlaySound(this.PlayerPingAttack);
            }
            else if( e.PingType == MOBAPingType.ObjectGoodPing)
            {
                AudioManager.Instance.PlaySound(this.PlayerPingDefense);
            }else
            {
                AudioManager.Instance.PlaySound(this.PlayerPingGather);
            }
        }

        /// <summary>
        /// Only VICTORY and LOSS play a line; any other round result is silent.
        /// </summary>
        private void FightOverEvent(object sender, FightOverEventArgs e)
        {
            if(e.FightResult == FightOverEventArgs.Result.VICTORY)
            {
                AudioManager.Instance.PlaySound(this.MatchWon);
            }
            else if (e.FightResult == FightOverEventArgs.Result.LOSS)
            {
                AudioManager.Instance.PlaySound(this.MatchLost);
            }
        }

        /// <summary>
        /// Kill notification from the resource distributor. "Ally" in these locals means controlled
        /// by the local player (multiplayer?.MyPlayer). The first branch runs when the player
        /// killed or assisted, and the second when a player-controlled character died without the
        /// player's involvement.
        /// </summary>
        private void ChampionKilled(CharacterComponent deadCharacter, CharacterComponent killerCharacter, List<CharacterComponent> assistants)
        {
            bool killerIsAlly = killerCharacter.Controller == multiplayer?.MyPlayer;
            bool victimIsAlly = deadCharacter.Controller == multiplayer?.MyPlayer;

            bool killerOrAssistantsAreAlly = false;

            // The loop does not break early; once any assistant is the player's, the flag stays
            // true.
            foreach (var assistant in assistants)
            {
                if(assistant.Controller == multiplayer?.MyPlayer)
                {
                    killerOrAssistantsAreAlly = true;
                }
            }

            // if the player is the killer or one of the assistants
            if(killerIsAlly || killerOrAssistantsAreAlly)
            {
                // play hero specific sound if there is one defined
                AudioManager.Instance.PlaySound(PlayerKillsEnemyChampion, killerCharacter);


                // play firstblood
                if (!firstSkillHappened && !victimIsAlly)
                {
                    // The flag is set only here, so first blood plays at most once, and only for a
                    // kill the player took part in whose victim is not the player's. Such a kill
                    // of one of the player's own characters leaves the flag open for a later kill.
                    AudioManager.Instance.PlaySound(FirstBlood);
                    firstSkillHappened = true;
                }

                // play wipeout ally
                if (MultiplayerPlayerHud.MyPlayerHud.AllButtonsEnabled &&
                    killerCharacter.KillAssaultCount == MultiplayerComponent.IndexPlayerLast + 1)
                {
                    // Plays when the killer's KillAssaultCount equals IndexPlayerLast + 1, and
                    // only while the player's HUD has all buttons enabled.
                    AudioManager.Instance.PlaySound(WipeoutAlly);
                }

                // The count picks a streak line, e.g. 5 gives Killstreak5, while 2 or 8 give an
                // empty string. Unlike the calls above, the killer's GameObject is passed as the
                // third argument rather than the character as the second.
                AudioManager.Instance.PlaySound(Killstreak(killerCharacter.KillAssaultCount), null, killerCharacter.GameObject);
            }
            else if(!killerOrAssistantsAreAlly && victimIsAlly)
            {
                // When set, this whole branch is silent, so neither the killer's line, AllyKilled
                // nor WipeoutEnemy plays.
                if( this.DontPlayEnemyChampionsKillAllyExceptPlayer )
                {
                    return;
                }

                // The killer goes with the first line and the victim with the second, each passed
                // as the character argument.
                AudioManager.Instance.PlaySound(AllyKillsEnemyChampion, killerCharacter);
                AudioManager.Instance.PlaySound(AllyKilled, deadCharacter);

                // play wipeout enemy
                if(MultiplayerPlayerHud.MyPlayerHud.AllButtonsEnabled &&
                    killerCharacter.KillAssaultCount == 2)
                {
                    // Uses a fixed count of 2 rather than the IndexPlayerLast-based count used for
                    // WipeoutAlly, e.g. a killer's second counted kill against the player's side
                    // plays WipeoutEnemy when the HUD check passes.
                    AudioManager.Instance.PlaySound(WipeoutEnemy);
                }
            }
        }

        private void CharacterSpawnedEvent(IRoutedEventNode sender, CharacterSpawnedEventArgs e)
        {
            var characterSpawned = e.Source as CharacterComponent;
            // Spawns whose source is not a CharacterComponent are ignored.
            if(characterSpawned == null) { return; }

            // play back here because the multiplayer component is only on the single player mode
            if (characterSpawned.HeroID == "HeroSlith")
            {
                // Runs for either side and before the ownership checks, so a spawn can play this
                // line and a first-spawn line below.
                AudioManager.Instance.PlaySound(SiegeMinionHeroID);
            }
            else if (characterSpawned.HeroID == "HeroDaHakka" ||
                characterSpawned.HeroID == "HeroMagus")
            {
                AudioManager.Instance.PlaySound(SuperMinionHeroID);
            }

            // if it's an enemy character
            if (characterSpawned.Controller != multiplayer?.MyPlayer )
            {
                // Set by the first spawn not controlled by the player, whatever kind of character
                // it is.
                if (!firstMinionWaveSpawned)
                {
                    AudioManager.Instance.PlaySound(FirstMinionWave);
                    firstMinionWaveSpawned = true;
                }
            
                // The else-if lets one spawn claim at most one of the two first-spawn lines,
                // checking siege before super.
                if (!firstSiegeMinionSpawned && characterSpawned.HasHeroSpecificSound(SiegeMinionHeroID))
                {
                    AudioManager.Instance.PlaySound(FirstSiegeMinion);
                    firstSiegeMinionSpawned = true;
                }
                else if (!firstEnemySuperMinionSpawned && characterSpawned.HasHeroSpecificSound(SuperMinionHeroID))
                {
                    AudioManager.Instance.PlaySound(FirstEnemySuperMinion);
                    firstEnemySuperMinionSpawned = true;
                }
            }
            else if (characterSpawned.Controller == multiplayer?.MyPlayer && 
                characterSpawned.HasHeroSpecificSound(SuperMinionHeroID))
            {
                // Only the player's super minions reach here; each lane announces
                // FirstSuperMinionOnALane once, e.g. the first on lane A plays, a second on lane A
                // is silent, and the first on lane B plays.
                var laneComponent = characterSpawned.Lane;

                if (!firstSuperMinionsOnEachLane.Contains(laneComponent))
                {
                    AudioManager.Instance.PlaySound(FirstSuperMinionOnALane);
                    firstSuperMinionsOnEachLane.Add(laneComponent);
                }
            }
        }

        /// <summary>
        /// Gives an empty string for a missing character or hero ID, because Dictionary.ContainsKey
        /// and the indexer throw on a null key.
        /// </summary>
        string SafeGetHeroId(CharacterComponent character)
        {
            if (character != null && character.HeroID != null)
            {
                return character.HeroID;
            }
            return "";            
        }

        /// <summary>
        /// Death handler on World.Root. It plays PlayerKilled for the player's characters and, for
        /// the listed hero IDs, a spirit-guardian spawn line chosen by the mapped predicate.
        /// </summary>
        private void CharacterDeathEvent(IRoutedEventNode sender, CharacterDeathEventArgs e)
        {
            if(e.Character == null)
            {
                return;
            }

            var targetComponent = e.Character;
            
            // The CharacterComponent is fetched again from the dead character's GameObject, and
            // the death is ignored when none is found there.
            var characterComponent = targetComponent.GameObject.GetComponent<CharacterComponent>();
            if(characterComponent == null)
            {
                return;
            }

            // if the dead character is the player
            if(characterComponent.Controller == multiplayer?.MyPlayer)
            {
                // Plays for every death of a player-controlled character, independent of the kill
                // notification handled in ChampionKilled.
                AudioManager.Instance.PlaySound(this.PlayerKilled);
            }

            // map of MOBA npc hero ids and ally call sounds
            var heroReferences = new Dictionary<string, Func<CharacterComponent, bool>>()
            {
                // Spirit guardians
                { "EnemySpawnerIceSpirit1", HasEnemySpirit },
                { "EnemySpawnerIceSpirit2", HasEnemySpirit },
                { "EnemySpawnerLastItem2", HasAllySpirit },
                { "EnemySpawnerLastItem4", HasAllySpirit }
            };

            // The map is rebuilt on every death, so the predicates read the spawner names as they
            // are at that moment.
            if (heroReferences.ContainsKey(SafeGetHeroId(characterComponent)))
            {
                // A true predicate plays the ally-spawn line and false the enemy-spawn line.
                // Because the dictionary's indexer is used after ContainsKey, the ID is looked up
                // twice.
                if (heroReferences[SafeGetHeroId(characterComponent)](characterComponent))
                    AudioManager.Instance.PlaySound(this.SpiritGuardianAllySpawn);
                else
                    AudioManager.Instance.PlaySound(this.SpiritGuardianEnemySpawn);
            }

        }

        private void MOBABuildingDamageReceivedEvent(object sender, DamageReceivedEventArgs e)
        {
            var buildingSentEvent = sender as HealthComponent;
            if (buildingSentEvent == null)
                return;

            // if player's base
            if(buildingSentEvent.GetComponent<TowerComponent>()?.Faction?.IsPlayerFaction == true)
            {
                if(this.LowHealthRatio >= 0 && this.LowHealthRatio <= 1)
                {
                    // tower
                    if (buildingSentEvent.GameObject.Parent?.Name == this.TowerSpawnerName)
                    {
                        if (buildingSentEvent.HealthRatio >= this.LowHealthRatio &&
                            World.TotalTime - AudioManager.Instance.GetLastPlayTime(this.AllyTowerUnderAttack) > this.TowerUnderAttackCooldown)
                        {
                            AudioManager.Instance.PlaySound(this.AllyTowerUnderAttack);
                        }

                        if (buildingSentEvent.HealthRatio < this.LowHealthRatio &&
                            World.TotalTime - AudioManager.Instance.GetLastPlayTime(this.AllyTowerLowHP) > this.TowerUnderAttackCooldown)
                        {
                            AudioManager.Instance.PlaySound(this.AllyTowerLowHP);
                        }
                    }
                    // core
                    else if (buildingSentEvent.GameObject.Parent?.Name == this.CoreSpawnerName)
                    {
                        if (buildingSentEvent.HealthRatio >= this.LowHealthRatio &&
                            World.TotalTime - AudioManager.Instance.GetLastPlayTime(this.AllyCoreUnderAttack) > this.TowerUnderAttackCooldown)
                        {
                            AudioManager.Instance.PlaySound(this.AllyCoreUnderAttack);
                        }

                        if (buildingSentEvent.HealthRatio < this.LowHealthRatio &&
                            World.TotalTime - AudioManager.Instance.GetLastPlayTime(this.AllyCoreLowHP) > this.TowerUnderAttackCooldown)
                        {
                            AudioManager.Instance.PlaySound(this.AllyCoreLowHP);
                        }
                    }
                }
            }
        }

        #region Utilities
        /// <summary>
        /// True when the character is a minion of a non-player faction, or when its parent object's
        /// name equals one of the three enemy neutral spawner names.
        /// </summary>
        bool HasEnemySpirit(CharacterComponent x)
        {
            var enemyGameObject = x.GameObject.Parent;

            var spawnerName = enemyGameObject?.Name;

            var enemyNeutralSpawners = new string[]
            {
                this.EnemyNeutralSpawner1Name,
                this.EnemyNeutralSpawner2Name,
                this.EnemyNeutralSpawner3Name,
            };

            // The faction null test comes before IsPlayerFaction, so a minion with no faction is
            // judged only by its spawner name.
            return (x.IsMinion && x.Faction != null && !x.Faction.IsPlayerFaction) ||
                enemyNeutralSpawners.Contains(spawnerName);
        }

        /// <summary>
        /// Same test as HasEnemySpirit but against the player spawner names. Its minion clause is
        /// identical, so a non-player-faction minion makes both predicates true.
        /// </summary>
        bool HasAllySpirit(CharacterComponent x)
        {
            var enemyGameObject = x.GameObject.Parent;

            var spawnerName = enemyGameObject?.Name;

            var playerNeutralSpawners = new string[]
            {
                this.PlayerNeutralSpawner1Name,
                this.PlayerNeutralSpawner2Name,
                this.PlayerNeutralSpawner3Name,
            };

            // E.g. a non-minion whose parent is named like PlayerNeutralSpawner2Name returns true,
            // while one under an unlisted parent returns false.
            return (x.IsMinion && x.Faction != null && !x.Faction.IsPlayerFaction) ||
                playerNeutralSpawners.Contains(spawnerName);
        }

        /// <summary>
        /// Maps a kill count to its streak sound, e.g. 3 returns Killstreak3 and 7 returns
        /// Killstreak7; any other count, including 0 to 2 and 8 or more, returns an empty string.
        /// </summary>
        string Killstreak(int count)
        {
            switch (count)
            {
                case 3: return Killstreak3;
                case 4: return Killstreak4;
                case 5: return Killstreak5;
                case 6: return Killstreak6;
                case 7: return Killstreak7;
            };
            return "";
        }
        #endregion


    }
}
