/*
 * Spawns an opposing guild's characters for a guild-war round from saved data, and reports their
 * deaths and the defeat. InitSpawnInfo parses a saved preference into spawn records and zeroes a
 * death count for each. StartRound cancels any previous round and hooks the player party spawner
 * so that spawned members join this faction and report deaths through SpawnedCharacterDeathEvent.
 * It then starts one background RespawnCharacter task per record. Each task either raises
 * OutOfLivesEvent when the record has no lives left, or spends a life, creates the character,
 * applies the saved skills, level, stats and gear to the matching member, and wakes it into the
 * initial formation. Start and stop manage the focus-fire subscription, and post-start disables
 * buff sharing for this faction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
    [Scriptable]
    internal class GuildWarSpawnerComponent : Ixtarex.Engine.Component, IWakeUpTransmitter
    {
        /// <summary>
        /// Carries the object created for a spawn record together with the record itself.
        /// </summary>
        public class CharacterSpawnedEventArgs : EventArgs
        {
            private GameObject character;

            public GameObject Character
            {
                get
                {
                    return this.character;
                }
                set
                {
                    this.character = value;
                }
            }

            /// <summary>
            /// The spawn record the character was spawned again from.
            /// </summary>
            public CharacterSpawnInfo SpawnInfo { get; set; }
        }

        /// <summary>
        /// Death report: the dead character's object and the number of counted deaths its spawn
        /// record now has.
        /// </summary>
        public class CharacterDeathEventArgs : EventArgs
        {
            private GameObject character;

            private int deathCount;

            public GameObject Character
            {
                get
                {
                    return this.character;
                }
                set
                {
                    this.character = value;
                }
            }

            public int DeathCount
            {
                set
                {
                    this.deathCount = value;
                }
            }
        }

        /// <summary>
        /// Routed-event arguments that name the spawner which ran out of lives.
        /// </summary>
        public class AnyOutOfLivesEventArgs : RoutedEventArgs
        {
            private GuildWarSpawnerComponent guildWarSpawner;

            public GuildWarSpawnerComponent GuildWarSpawner
            {
                set
                {
                    this.guildWarSpawner = value;
                }
            }
        }

        bool initialRound;

        int roundNumber;

        PlayerPartySpawnerComponent playerPartySpawner;

        /// <summary>
        /// Defaults to three. RespawnCharacter checks each record's own LivesRemaining rather than
        /// this field.
        /// </summary>
        int numberOfLives = 3;

        FactionComponent faction;

        FormationZoneComponent initialFormation;

        /// <summary>
        /// One source per round. StartRound cancels the previous source before replacing it, and
        /// RespawnCharacter and PlayerGiveUp do nothing while it is still null.
        /// </summary>
        CancellationTokenSource roundCancellationTokenSource;

        /// <summary>
        /// The last validated focus-fire target, stored as a CharacterComponent, or null when the
        /// focus has none.
        /// </summary>
        ITargetable savedFocusTarget;

        GameObject respawnSpawnPoint;

        /// <summary>
        /// Filled by InitSpawnInfo. The PositionIndex tag on a dead character is an index into this
        /// list.
        /// </summary>
        List<CharacterSpawnInfo> spawnInfos;

        /// <summary>
        /// Death count per spawn record. InitSpawnInfo starts each at 0, and
        /// SpawnedCharacterDeathEvent raises it.
        /// </summary>
        Dictionary<CharacterSpawnInfo, int> deathCounts;

        public static readonly RoutedEvent<AnyOutOfLivesEventArgs> AnyOutOfLivesEvent;

        private FightManagerComponent fightManager;

        private GameplayComponent gameplay;

        private HudComponent hud;

        private MainCharacterControlsComponent mainCharacterControls;

        public bool InitialRound
        {
            set
            {
                this.initialRound = value;
            }
        }

        public int RoundNumber
        {
            set
            {
                this.roundNumber = value;
            }
        }

        /// <summary>
        /// The number of soldiers the spawner puts in the field (its spawn infos).
        /// </summary>
        public int SoldierNb
        {
            get
            {
                // Zero until the spawn records are built.
                return this.spawnInfos != null ? this.spawnInfos.Count : 0;
            }
        }

        public PlayerPartySpawnerComponent PlayerPartySpawner
        {
            set
            {
                this.playerPartySpawner = value;
            }
        }

        /// <summary>
        /// True for the spawner of the player's champions (it spawns a player party), false for
        /// a guardian spawner.
        /// </summary>
        public bool IsChampion
        {
            get
            {
                return this.playerPartySpawner != null;
            }
        }

        public int NumberOfLives
        {
            set
            {
                this.numberOfLives = value;
            }
        }

        public FactionComponent Faction
        {
            set
            {
                this.faction = value;
            }
        }

        public Time RespawnDelay
        {
            set
            {
            }
        }

        public FormationZoneComponent InitialFormation
        {
            set
            {
                this.initialFormation = value;
            }
        }

        public GameObject RespawnSpawnPoint
        {
            set
            {
                this.respawnSpawnPoint = value;
            }
        }

        /// <summary>
        /// Hidden from templates and the property browser; the setter only stores the flag.
        /// </summary>
        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public bool ShouldWakeUp
        {
            set
            {
                this.shouldWakeUp = value;
            }
        }

        bool shouldWakeUp;

        EventHandler outOfLivesEvent;

        EventHandler wakeUpEvent;

        EventHandler<PlayerPartySpawnedEventArgs> partySpawnedEvent;

        EventHandler<CharacterSpawnedEventArgs> characterRespawnedEvent;

        EventHandler<CharacterDeathEventArgs> characterDeathEvent;

        /// <summary>
        /// These events use hand-written accessors over private delegate fields. The component
        /// raises an event by calling its field directly after a null check, as Defeat and WakeUp
        /// do.
        /// </summary>
        [Scriptable]
        public event System.EventHandler OutOfLivesEvent
        {
            add
            {
                this.outOfLivesEvent = (System.EventHandler)System.Delegate.Combine(this.outOfLivesEvent, value);
            }
            remove
            {
                this.outOfLivesEvent = (System.EventHandler)System.Delegate.Remove(this.outOfLivesEvent, value);
            }
        }

        [Scriptable]
        public event System.EventHandler WakeUpEvent
        {
            add
            {
                this.wakeUpEvent = (System.EventHandler)System.Delegate.Combine(this.wakeUpEvent, value);
            }
            remove
            {
                this.wakeUpEvent = (System.EventHandler)System.Delegate.Remove(this.wakeUpEvent, value);
            }
        }

        public event System.EventHandler<Game.PlayerPartySpawnedEventArgs> PartySpawnedEvent
        {
            add
            {
                this.partySpawnedEvent = (System.EventHandler<Game.PlayerPartySpawnedEventArgs>)System.Delegate.Combine(this.partySpawnedEvent, value);
            }
            remove
            {
                this.partySpawnedEvent = (System.EventHandler<Game.PlayerPartySpawnedEventArgs>)System.Delegate.Remove(this.partySpawnedEvent, value);
            }
        }

        [Scriptable]
        public event System.EventHandler<Game.GuildWarSpawnerComponent.CharacterSpawnedEventArgs> CharacterRespawnedEvent
        {
            add
            {
                this.characterRespawnedEvent = (System.EventHandler<Game.GuildWarSpawnerComponent.CharacterSpawnedEventArgs>)System.Delegate.Combine(this.characterRespawnedEvent, value);
            }
            remove
            {
                this.characterRespawnedEvent = (System.EventHandler<Game.GuildWarSpawnerComponent.CharacterSpawnedEventArgs>)System.Delegate.Remove(this.characterRespawnedEvent, value);
            }
        }

        public event System.EventHandler<Game.GuildWarSpawnerComponent.CharacterDeathEventArgs> CharacterDeathEvent
        {
            add
            {
                this.characterDeathEvent = (System.EventHandler<Game.GuildWarSpawnerComponent.CharacterDeathEventArgs>)System.Delegate.Combine(this.characterDeathEvent, value);
            }
            remove
            {
                this.characterDeathEvent = (System.EventHandler<Game.GuildWarSpawnerComponent.CharacterDeathEventArgs>)System.Delegate.Remove(this.characterDeathEvent, value);
            }
        }

        [TemplateIgnore(true)]
        public Dictionary<CharacterSpawnInfo, int> DeadCharactersCount { get; private set; }

        /// <summary>
        /// Looks up the world-wide components from the root. The focus-fire subscription
        /// dereferences mainCharacterControls straight away, and OnStop unsubscribes from that same
        /// instance.
        /// </summary>
        public override void OnStart()
        {
            this.fightManager = GameObject.World.Root.GetComponent<FightManagerComponent>(true);
            this.gameplay = GameObject.World.Root.GetComponent<GameplayComponent>(true);
            this.hud = GameObject.World.Root.GetComponent<HudComponent>(true);
            this.mainCharacterControls = GameObject.World.Root.GetComponent<MainCharacterControlsComponent>(true);
            this.mainCharacterControls.ValidatedFocusFireEvent += this.FocusFireTargetChanged;
        }

        /// <summary>
        /// Turns off each FactionBuffSharerComponent under the root that serves this spawner's
        /// faction, so those characters' buffs are not shared through it.
        /// </summary>
        public override void OnPostStart()
        {
            foreach (var factionBuffSharer in GameObject.World.Root.GetComponentsInChildren<FactionBuffSharerComponent>())
            {
                if (factionBuffSharer.Faction == this.faction)
                {
                    factionBuffSharer.Enabled = false;
                }
            }
        }

        public override void OnStop()
        {
            this.mainCharacterControls.ValidatedFocusFireEvent -= this.FocusFireTargetChanged;
        }

        /// <summary>
        /// Spends one life before the character is created, so a creation that throws still costs
        /// that life.
        /// </summary>
        async Task WakeUp(CancellationToken ct, CharacterSpawnInfo spawnInfo)
        {
            spawnInfo.LivesRemaining--;
            GameObject character = await this.gameplay.CreateEnemyPlayerCharacter(GameObject.World, this.hud, spawnInfo.CharacterScene, this.faction, spawnInfo.SpawnPosition, spawnInfo.SpawnRotation);
            // The Character entry holds the per-character values that InitSpawnInfo copied from
            // the preference: InstanceId, Level, stats, MainSkill, ActiveGears, Skills and
            // AutomaticSpecialSkill.
            var characterData = spawnInfo.SpawnData["Character"];
            // Every SpawnData entry is visited, including Character and the guild entries. Each
            // visit looks for the same member by InstanceId and picks its branch by whether that
            // entry has a Skills key.
            foreach (var data in spawnInfo.SpawnData)
            {
                var instance = (string)characterData["InstanceId"];
                var representation = character.GetComponentsInChildren<CharacterComponent>(true).Select(c => c.GameObject).ToList();
                // Only the party member whose template instance (its object's name) matches the
                // spawn data is configured. Other members keep their template values.
                var member = representation.Find(match: pm =>
                {
                    var playablePartyMemberBase = pm;
                    return playablePartyMemberBase != null && playablePartyMemberBase.Name == instance;
                });
                if (member != null)
                {
                    if (data.Value.ContainsKey("Skills"))
                    {
                        var skills = (List<ComboSkillData>)data.Value["Skills"];
                        if (skills != null)
                        {
                            var skillComponent = member.GetComponent<SkillManagerComponent>(true);
                            // Needs at least five skills. Indexes 0 to 4 fill the auto attack
                            // (light) and the first to fourth skills (heavy, special 1, dodge,
                            // special 2) in that order, and the main skill always goes to the
                            // fifth.
                            skillComponent.SkillPositionNames[SkillComponent.SkillHudPositionId.FifthSkill] = (string)characterData["MainSkill"];
                            skillComponent.SkillPositionNames[SkillComponent.SkillHudPositionId.AutoAttackSkill] = skills[0].SkillName;
                            skillComponent.SkillPositionNames[SkillComponent.SkillHudPositionId.FirstSkill] = skills[1].SkillName;
                            skillComponent.SkillPositionNames[SkillComponent.SkillHudPositionId.SecondSkill] = skills[2].SkillName;
                            skillComponent.SkillPositionNames[SkillComponent.SkillHudPositionId.ThirdSkill] = skills[3].SkillName;
                            skillComponent.SkillPositionNames[SkillComponent.SkillHudPositionId.FourthSkill] = skills[4].SkillName;
                            // All slot names are written before SetSkillSet. AutoTrigger is set
                            // only afterwards, on the resulting Skills.
                            skillComponent.SetSkillSet();
                            foreach (var kvp in skillComponent.Skills)
                            {
                                // Only the skill in the fifth slot can auto-cast, and only when
                                // AutomaticSpecialSkill is true.
                                kvp.Value.AutoTrigger = kvp.Key == skillComponent.SkillPositionNames[SkillComponent.SkillHudPositionId.FifthSkill] && (bool)characterData["AutomaticSpecialSkill"];
                            }

                            var unitStats = member.GetComponent<CharacterComponent>(true);
                            // Keeps the current star, sets the saved level, then heals to full and
                            // forces the stats to apply.
                            unitStats.Stats.Init(unitStats.Stats.ZeroBasedStar, (int)characterData["Level"]);
                            unitStats.Health.RestoreToFullHealth();
                            unitStats.Stats.ForceApplication();
                        }
                    }
                    else
                    {
                        // Entries without a Skills key take the gear and base-stat path.
                        var unitStats = member.GetComponent<CharacterComponent>(true);
                        var activeGearIds = (Dictionary<int, string>)characterData["ActiveGears"];
                        if (activeGearIds != null)
                        {
                            var gearComponent = member.GetComponent<GearComponent>(true);
                            // Keeps only gear whose slot equals the key and whose id equals the
                            // value. Pairs with no match are dropped, so the list can be shorter
                            // than ActiveGears.
                            var activeGear = activeGearIds.Select(p => gearComponent.Gear.Find(x => x.SlotIndex == p.Key && x.UniqueID.ToString() == p.Value)).Where(x => x != null).ToList();
                            unitStats.Stats.Init(unitStats.Stats.ZeroBasedStar, (int)characterData["Level"]);
                            // Each stat is written into the character's base stats.
                            unitStats.Stats.CalculatedStats[(int)CalculatedStatLevel.Base].Defense = (int)characterData["Defense"];
                            unitStats.Stats.CalculatedStats[(int)CalculatedStatLevel.Base].Attack = (int)characterData["Attack"];
                            unitStats.Stats.CalculatedStats[(int)CalculatedStatLevel.Base].Accuracy = (int)characterData["Accuracy"];
                            unitStats.Health.RestoreToFullHealth();
                            unitStats.Stats.ForceApplication();
                            // Receives the filtered list, which is empty if no gear matched.
                            gearComponent.Init(activeGear);
                        }

                        // Health is restored here as well, so the member is at full health even
                        // when ActiveGears is null.
                        unitStats.Health.RestoreToFullHealth();
                    }
                }
            }

            // Delay(-1, ct) never finishes on its own and completes only when ct is canceled. A
            // canceled round therefore ends this wait without stopping the wake-up itself.
            await Task.WhenAny(character.GetComponent<CharacterComponent>(true).WakeUp(this.initialFormation), System.Threading.Tasks.Task.Delay(-1, ct));
        }

        /// <summary>
        /// Does nothing until a round has started. With no lives left, it raises OutOfLivesEvent
        /// instead of spawning.
        /// </summary>
        async Task RespawnCharacter(CancellationToken ct, CharacterSpawnInfo spawnInfo)
        {
            if (this.roundCancellationTokenSource != null)
            {
                if (spawnInfo.LivesRemaining <= 0)
                {
                    this.Defeat();
                    return;
                }

                RoundDefeatComponent roundDefeatComponent = GameObject.World.Root.GetComponent<RoundDefeatComponent>(true);
                // Clearing the reason first means the TimerFinished check after the wait only sees
                // a timeout that happened during this wake-up.
                roundDefeatComponent.ResetDefeatReason();
                await this.WakeUp(ct, spawnInfo);
                if (ct.IsCancellationRequested || (roundDefeatComponent.DefeatReason == RoundDefeatComponent.DefeatReasonEnum.TimerFinished))
                {
                    return;
                }
            }
        }

        [Scriptable]
        public void StartRound()
        {
            // When the party spawns, its characters are moved to this faction and its members are
            // spawned as enemies. Their deaths run the fight manager's handler and then
            // SpawnedCharacterDeathEvent.
            this.playerPartySpawner.PlayerPartySpawnedEvent += (_, args) =>
            {
                // The fight manager's handler is read when the party spawns, not when each death
                // happens.
                var onDeathHandler = this.fightManager.onDeath;
                args.SpawnedCharacters.ForEach(character => character.GetComponent<CharacterComponent>(true).SetFaction(this.faction));
                this.playerPartySpawner.SpawnPartyMemberCharacters(isEnemy: true, onDeath: (sender, damageReceivedEventArgs) =>
                {
                    onDeathHandler?.Invoke(sender, damageReceivedEventArgs);
                    this.SpawnedCharacterDeathEvent(sender, damageReceivedEventArgs);
                });
            };
            if (this.roundCancellationTokenSource != null)
            {
                // Canceling the previous source ends any WakeUp still waiting on that source's
                // token.
                this.roundCancellationTokenSource.Cancel();
            }
            this.roundCancellationTokenSource = new CancellationTokenSource();

            #pragma warning disable CS4014
            for (var i = 0; i < this.spawnInfos.Count; i++)
            {
                // Copied into a local so each task captures its own record rather than the shared
                // loop index.
                CharacterSpawnInfo spawnInfo = this.spawnInfos[i];
                // The token is read inside the task when it starts, so it comes from whichever
                // source is current at that moment.
                System.Threading.Tasks.Task.Run(() => this.RespawnCharacter(this.roundCancellationTokenSource.Token, spawnInfo));
            }
            #pragma warning restore CS4014
        }

        [Scriptable]
        public void WakeUp()
        {
            if (this.wakeUpEvent != null)
            {
                this.wakeUpEvent(this, EventArgs.Empty);
            }
        }

        void FocusFireTargetChanged(object sender, MainCharacterControlsComponent.FocusFireEventArgs e)
        {
            // A null focus clears the saved target.
            this.savedFocusTarget = e.Focus?.GetComponent<CharacterComponent>();
        }

        /// <summary>
        /// The sender must be a HealthComponent whose object has a PositionIndex tag indexing
        /// spawnInfos. The count only goes up while CharacterDeathEvent has a listener; e.g. two
        /// earlier counted deaths at index 0 report DeathCount 3.
        /// </summary>
        void SpawnedCharacterDeathEvent(object sender, DamageReceivedEventArgs e)
        {
            if (this.characterDeathEvent != null)
            {
                GameObject gameObject = ((HealthComponent)sender).GameObject;
                // Pre-increment, so the reported count includes this death. The PositionIndex tag
                // must exist and parse as an int inside the list's range, or First, Parse or the
                // indexer throws.
                this.characterDeathEvent(this, new CharacterDeathEventArgs
                {
                    Character = gameObject,
                    DeathCount = ++this.deathCounts[this.spawnInfos[int.Parse(gameObject.Components.OfType<GameObjectTag>().First(tag => tag.Name == "PositionIndex").Value)]]
                });
            }
        }

        /// <summary>
        /// Raises OutOfLivesEvent if anything listens; the round itself is not canceled here.
        /// </summary>
        void Defeat()
        {
            if (this.outOfLivesEvent != null)
            {
                this.outOfLivesEvent(this, EventArgs.Empty);
            }
        }

        void OutOfLivesOnAnySpawner(IRoutedEventNode sender, AnyOutOfLivesEventArgs e)
        {
#pragma warning disable 4014
            // Raises this spawner's OutOfLivesEvent 3000 milliseconds after the routed event
            // arrives.
            System.Threading.Tasks.Task.Delay(3000).ContinueWith((task) => { this.Defeat(); });
#pragma warning restore 4014
        }

        /// <summary>
        /// Forfeit: cancels the round, sets the defeat reason to Forfeit, and kills the characters
        /// of every guild-war spawner's faction with leaveDeathAnimation 0. It then raises
        /// OutOfLivesEvent.
        /// </summary>
        void PlayerGiveUp(object sender, EventArgs args)
        {
            if (this.roundCancellationTokenSource != null)
            {
                this.roundCancellationTokenSource.Cancel();
                RoundDefeatComponent roundDefeatComponent = GameObject.World.Root.GetComponent<RoundDefeatComponent>(true);
                roundDefeatComponent.DefeatReason = RoundDefeatComponent.DefeatReasonEnum.Forfeit;
                var spawners = GameObject.World.Root.GetComponentsInChildren<GuildWarSpawnerComponent>().ToList();
                for (int i = 0; i < spawners.Count; i++)
                {
                    GuildWarSpawnerComponent guildWarSpawner = spawners[i];
                    this.fightManager.KillAllEnemyCharacters(guildWarSpawner.faction, exceptions: null, leaveDeathAnimation: 0);
                }
                this.Defeat();
            }
        }

        void InitSpawnInfo()
        {
            this.spawnInfos = new List<CharacterSpawnInfo>();

            // Each of the three passes reads the same WantedListOfEnemies preference.
            for (int index = 1; index <= 3; ++index)
            {
                string listOfEnemiesFromCharacterFromPositionIndex = AppPreferences.GetPreference("WantedListOfEnemies", "");
                // The preference alternates keys and values separated by '$'; for example,
                // "A$1$B$2$C" gives A=1 and B=2, and the odd trailing item is dropped.
                string[] enemies = listOfEnemiesFromCharacterFromPositionIndex.Split('$');
                Dictionary<string, object> dctEnemy = new Dictionary<string, object>();
                for (var i=0; i < enemies.Length / 2; ++i)
                {
                    dctEnemy.Add(enemies[i * 2], enemies[i * 2 + 1]);
                }
                // An empty preference splits into one empty string, which gives no pairs and so no
                // record.
                if (dctEnemy.Count != 0)
                {
                    CharacterSpawnInfo characterSpawnInfo = new CharacterSpawnInfo();
                    characterSpawnInfo.CharacterScene = (string)dctEnemy["CharacterScene"];
                    characterSpawnInfo.SpawnPosition = new Vector3((float)dctEnemy["LocationX"], (float)dctEnemy["LocationY"], (float)dctEnemy["LocationZ"]);
                    characterSpawnInfo.SpawnRotation = new Quaternion { X = (float)dctEnemy["RotationX"], Y = (float)dctEnemy["RotationY"], Z = (float)dctEnemy["RotationZ"], W = (float)dctEnemy["RotationW"] };
                    characterSpawnInfo.SpawnData = (Dictionary<string, Dictionary<string, object>>)dctEnemy["SpawnData"];
                    var characterData = new Dictionary<string, object>();
                    // The Character entry is written into the SpawnData dictionary taken from the
                    // preference, before the guild entries are added.
                    characterSpawnInfo.SpawnData["Character"] = characterData;
                    characterData["InstanceId"] = dctEnemy["InstanceId"];
                    characterData["Level"] = dctEnemy["Level"];
                    characterData["Defense"] = dctEnemy["Defense"];
                    characterData["Attack"] = dctEnemy["Attack"];
                    characterData["Accuracy"] = dctEnemy["Accuracy"];
                    characterData["HP"] = dctEnemy["HP"];
                    characterData["RechargePower"] = dctEnemy["RechargePower"];
                    characterData["MainSkill"] = dctEnemy["MainSkill"];
                    characterData["ActiveGears"] = (Dictionary<int, string>)dctEnemy["ActiveGears"];
                    characterData["Skills"] = (List<ComboSkillData>)dctEnemy["Skills"];
                    characterData["AutomaticSpecialSkill"] = (bool)dctEnemy["AutomaticSpecialSkill"];
                    foreach (var gd in (Dictionary<string, object>)dctEnemy["GuildData"])
                    {
                        // Add throws if a guild key is already in SpawnData, such as Character.
                        // Values that are not dictionaries become null through the as cast.
                        characterSpawnInfo.SpawnData.Add(gd.Key, gd.Value as Dictionary<string, object>);
                    }

                    this.spawnInfos.Add(characterSpawnInfo);
                }
            }

            // Rebuilt after the records, with each count starting at 0, so its keys are exactly
            // the current records.
            this.deathCounts = new Dictionary<CharacterSpawnInfo, int>();
            foreach (CharacterSpawnInfo spawnInfo in this.spawnInfos)
            {
                this.deathCounts[spawnInfo] = 0;
            }
        }
    }
}
