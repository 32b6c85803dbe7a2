/*
 * Tracks which talents a MOBA player has chosen and applies their stat changes. When the player's
 * level rises past the number of chosen names, one pending choice is queued for each missing level
 * and offered through TalentChoiceRequested. Each choice is resolved either by a remote call from
 * a client or, after a delay while the player is disconnected, by a bot pick. Synchronized name
 * changes are mapped to talent rows once the first multiplayer frame is processed; then the HUD
 * refreshes and StatModifierChanged fires. FightStartedEvent must run before the level and
 * connection handlers, because it creates the pending list, the cancellation source and the
 * component references they use.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Game.Util;
using Ixtarex.Logs;

namespace Game
{
    internal partial class MOBATalentComponent : TableComponent, IStatModifier, IFastAccess
    {
        /// <summary>
        /// Talent rows matching ChosenTalentNames, filled by ChosenTalentNamesChanged. It is null
        /// when the object has no template, which also makes ModifiedStats null.
        /// </summary>
        private System.Collections.Generic.List<MOBATalent> chosenTalents;

        private SynchronizationFriendlyHashSet<string> _chosenTalentNames;
        /// <summary>
        /// Synchronized on value change. Its CollectionChanged drives ChosenTalentNamesChanged, and
        /// its Count is taken as the number of levels that already have a talent.
        /// </summary>
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.OnValueChange)]
        public SynchronizationFriendlyHashSet<string> ChosenTalentNames
        {
            get { return _chosenTalentNames; }
            private set { _chosenTalentNames = value; }
        }
        public MOBATalent[] AllTalents
        {
            get { return allTalents; }
            private set { allTalents = value; }
        }
        /// <summary>
        /// Write-only. HumanPlayerConnectionStatusChanged sets it to the ally or enemy delay when
        /// the player disconnects, and the bot wait reads it back.
        /// </summary>
        public Time DelayBeforeTalentsAreSelectedForDisconnectedPlayer
        {
            set => botTalentChoiceTaskDelay = value;
        }
        
        public event EventHandler StatModifierChanged
        {
            // The accessors keep one combined delegate in statModifierChanged. Adding to null
            // wraps the handler, and removing from null leaves it null.
            add => statModifierChanged = ((statModifierChanged == null) ?
                        new EventHandler(value) :
                        (EventHandler)Delegate.Combine(statModifierChanged, value));
            remove => statModifierChanged = ((statModifierChanged == null) ?
                        (EventHandler)null :
                        (EventHandler)Delegate.Remove(statModifierChanged, value));
        }

        System.Collections.Generic.IEnumerable<StatValue> IStatModifier.ModifiedStats
        {
            // Flattens the stat lists of all chosen talents and skips talents whose ModifiedStats
            // is null; for example, talents with two and three stats give five entries.
            get { return chosenTalents != null ? chosenTalents.Where(talent => talent.ModifiedStats != null).SelectMany(talent => talent.ModifiedStats) : null; }
        }

        MOBATalent[] allTalents;
        GameDatabase gameDatabase;
        FightManagerComponent fightManager;
        HudComponent hud;
        private MultiplayerComponent multiplayer;

        private PlayerComponent player;
        private string currentTalentTable;
        private Task previousTalentChoiceTask;
        private CharacterComponent currentCharacter;
        /// <summary>
        /// Stays false until the multiplayer component reports its first processed frame; until
        /// then, name changes are not mapped to talents.
        /// </summary>
        private bool firstSynchronizationFrameProcessed;
        /// <summary>
        /// True only while one bot pass picks for every pending choice, so choice tasks resumed by
        /// those picks skip starting a bot wait of their own.
        /// </summary>
        private bool botShouldMakeDecisionForDisconnectedPlayer;
        EventHandler statModifierChanged;

        protected override void OnCreate()
        {
            // Only objects with a template get talent state; for all others, chosenTalents,
            // ChosenTalentNames and AllTalents stay null.
            if (GameObject.Template != null)
            {
                chosenTalents = new System.Collections.Generic.List<MOBATalent>();
                ChosenTalentNames = new SynchronizationFriendlyHashSet<string>();
                ChosenTalentNames.CollectionChanged += ChosenTalentNamesChanged;

                // Loads every row of the loaded table named after the MOBATalent type, in row
                // order, so AllTalents holds the talents of all levels.
                Database.Table dataTable = Database.FindLoadedTable(typeof(MOBATalent).Name);
                AllTalents = new MOBATalent[dataTable.RowCount];
                for (int i = 0; i < AllTalents.Length; i++)
                {
                    AllTalents[i] = dataTable.GetTableObject<MOBATalent>(i);
                }
            }
        }

        protected override void OnDestroy()
        {
            // Mirrors the template check in OnCreate, which is where the handler is attached.
            if(GameObject.Template != null)
            {
                ChosenTalentNames.CollectionChanged -= ChosenTalentNamesChanged;
            }
            UnsubscribeFightEvents();
        }

        /// <summary>
        /// Detaches every handler that FightStartedEvent attaches. Each source is null-checked
        /// because it is only assigned once a fight starts, so this can also run before any fight.
        /// </summary>
        private void UnsubscribeFightEvents()
        {
            if (multiplayer != null)
            {
                multiplayer.OnMultiplayerFirstFrameProcessed -= FirstSynchronizationFrameProcessed;
            }
            if (player != null)
            {
                player.HumanPlayerConnectionStatusChangedEvent -= HumanPlayerConnectionStatusChanged;
                player.CharacterChangedEvent -= PlayerCharacterChanged;
                player.PropertyChanged -= PlayerPropertyChanged;
            }
        }
        /// <summary>
        /// Choices still waiting for a talent, one per level. Entries are removed when a client's
        /// call or the bot resolves them.
        /// </summary>
        System.Collections.Generic.List<PendingTalentChoice> pendingTalentChoices;
        /// <summary>
        /// Cancelled and replaced when the player reconnects or the bot takes over, which ends any
        /// bot wait holding the old token.
        /// </summary>
        private CancellationTokenSource disconnectedPlayerCancellationTokenSource;
        private Game.Util.ApplicationRole applicationRole;

        /// <summary>
        /// Queues one pending choice per level gained since the last check. For example, level 4
        /// with one chosen name adds 3 to NumPendingTalentLevels and queues levels 2, 3 and 4; a
        /// level at or below the count queues nothing.
        /// </summary>
        void CheckForNewTalents()
        {
            int playerLevel = player.Level;
            if (playerLevel > ChosenTalentNames.Count)
            {
                player.NumPendingTalentLevels += playerLevel - ChosenTalentNames.Count;
                for (int level = ChosenTalentNames.Count + 1; level <= playerLevel; ++level)
                {
                    var pendingTalentChoice = new PendingTalentChoice
                    {
                        Level = level,
                    };
                    pendingTalentChoices.Add(pendingTalentChoice);
                    // Each level's task keeps the token that is current when it is created, so a
                    // later cancel stops only the tasks holding that token.
                    var ct = disconnectedPlayerCancellationTokenSource.Token;

                    // Waits for this level's choice to be resolved. Then, if the player is
                    // disconnected and no bot pass is running, it waits the configured delay and
                    // lets the bot pick for every pending choice.
                    async Task TalentChoice(int talentLevel, MOBATalent[] talents)
                    {
                        var chosenMOBATalent = await TalentChoiceTask(talentLevel, talents);
                        // A reconnect cancels the token, which ends this task here.
                        ct.ThrowIfCancellationRequested();

                        if (!multiplayer.HumanPlayersConnected(player) && !botShouldMakeDecisionForDisconnectedPlayer)
                        {
                            Time delayBeforeTalentChoice;
                            delayBeforeTalentChoice = CSComputeDelayBeforeBotMakesABuyDecisionOnBehalfOfThePlayer();
                            // A negative delay means the bot makes no pick for this choice.
                            if (delayBeforeTalentChoice >= 0)
                            {
                                await Task.Delay(TimeSpan.FromSeconds(delayBeforeTalentChoice.Seconds), ct);
                                ct.ThrowIfCancellationRequested();
                                applicationRole = new Game.Util.ApplicationRole(World);
                                // Rechecked after the delay because the player may have
                                // reconnected. On a headless Linux server, the bot picks only once
                                // some player has won the match.
                                if (!multiplayer.HumanPlayersConnected(player) &&
                                    (!applicationRole.IsHeadlessLinuxServer || multiplayer.HasPlayerWonTheMatch(out PlayerComponent _)))
                                {
                                    botShouldMakeDecisionForDisconnectedPlayer = true;
                                    // Cancelling first stops the bot waits of other tasks, since
                                    // this single pass resolves all pending choices at once.
                                    disconnectedPlayerCancellationTokenSource.Cancel();
                                    disconnectedPlayerCancellationTokenSource = new CancellationTokenSource();
                                    ct = disconnectedPlayerCancellationTokenSource.Token;
                                    // Iterates over a copy because BotTalentChoice removes entries
                                    // from the list.
                                    foreach (var ptc in pendingTalentChoices.ToArray())
                                    {
                                        BotTalentChoice(ptc);
                                    }
                                    botShouldMakeDecisionForDisconnectedPlayer = false;
                                }
                            }
                        }
                    }

                    MOBATalent[] talentsToChooseFrom;
                    talentsToChooseFrom = CSGetTalentsToChooseFromAtGivenLevel(level);
                    // Not awaited. The task runs synchronously up to its first await, so the
                    // pending choice has its TaskCompletionSource before the loop moves on.
                    TalentChoice(level, talentsToChooseFrom);
                }
            }
        }

        /// <summary>
        /// Picks only if the entry was still in the list, so an entry already resolved by a
        /// client's call is not picked a second time.
        /// </summary>
        private void BotTalentChoice(PendingTalentChoice pendingTalentChoice)
        {
            if (pendingTalentChoice != null && pendingTalentChoices.Remove(pendingTalentChoice))
            {
                MOBATalent[] talentArray = pendingTalentChoice.TalentsToChooseFrom;
                int index;
                index = CSComputeWhichTalentTheBotShouldPick(talentsToChooseFrom: talentArray);
                pendingTalentChoice.TaskCompletionSource.TrySetResult(talentArray[index]);
            }
        }
        
        /// <summary>
        /// Called on the server by a client. It resolves the first pending choice at that level and
        /// then stops.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
        private void SendChosenTalentToServer(int level, string chosenTalentName, RemoteSource source = null)
        {
            for (int i = 0; i < pendingTalentChoices.Count; i++)
            {
                var ptc = pendingTalentChoices[i];
                if (ptc.Level == level)
                {
                    MOBATalent[] availableTalents;
                    MOBATalent chosenTalent = null;
                    var tkcMaybeNull = ptc.TaskCompletionSource;
                    // If the choice's task has not been created yet, the entry is left in the list
                    // untouched.
                    if (tkcMaybeNull != null)
                    {
                        // With a remote connection, the talent list comes from the sender's own
                        // player; without one, it comes from the fight manager's human player.
                        var mtxMaybeNull = source?.Connection;
                        if (mtxMaybeNull != null) 
                            availableTalents = multiplayer.Players.FirstOrDefault(p => p.Connection == mtxMaybeNull)?.GameObject.GetComponent<MOBATalentComponent>()?.AllTalents;
                        else
                        {
                            var fmMaybeNull = fightManager;
                            var humanPlayer = fmMaybeNull?.GetHumanPlayer();
                            availableTalents = humanPlayer?.GameObject.GetComponent<MOBATalentComponent>()?.AllTalents;
                        }

                        if (availableTalents != null)
                        {
                            foreach (MOBATalent talent in availableTalents)
                            {
                                if (talent.TalentName == chosenTalentName)
                                {
                                    chosenTalent = talent;
                                    break;
                                }
                            }
                        }

                        // An unknown name, or no talent list, resolves the choice with null
                        // instead of leaving it waiting.
                        tkcMaybeNull.TrySetResult(chosenTalent);
                        pendingTalentChoices.RemoveAt(i);
                    }
                    break;
                }
            }
        }
        
        /// <summary>
        /// Looks up the world components again and starts a fresh pending list and cancellation
        /// source for this fight. Old handlers are detached first so they are not attached twice.
        /// </summary>
        void FightStartedEvent(object sender, FightStartEventArgs e)
        {
            UnsubscribeFightEvents();
            currentCharacter = player.Character.GetComponent<CharacterComponent>();
            multiplayer = World.Root.GetComponent<MultiplayerComponent>(true);
            gameDatabase = World.Root.GetComponent<GameDatabase>(true);
            fightManager = World.Root.GetComponent<FightManagerComponent>(true);
            hud = HudComponent.Get();
            pendingTalentChoices = new System.Collections.Generic.List<PendingTalentChoice>();
            disconnectedPlayerCancellationTokenSource = new CancellationTokenSource();

            multiplayer.OnMultiplayerFirstFrameProcessed += FirstSynchronizationFrameProcessed;
            player.HumanPlayerConnectionStatusChangedEvent += HumanPlayerConnectionStatusChanged;
            player.CharacterChangedEvent += PlayerCharacterChanged;
            player.PropertyChanged += PlayerPropertyChanged;

            string mobaChampionListDatabaseName = "MOBAChampionList";
            string mobaChampionName = player.SelectedHeroId;
            // Initial talent names are added only when the champion table changes, for example
            // when SelectedHeroId differs; a repeated champion keeps its names.
            if (currentTalentTable == null || currentTalentTable != mobaChampionListDatabaseName + mobaChampionName)
            {
                if (Database.FindLoadedTable(currentTalentTable = mobaChampionListDatabaseName + mobaChampionName) != null)
                {
                    if (currentCharacter != null && currentCharacter.InitialMOBATalentInvestmentPoints != null)
                    {
                        foreach (string talentName in currentCharacter.InitialMOBATalentInvestmentPoints)
                        {
                            ChosenTalentNames.Add(talentName);
                        }
                    }
                }
                else
                {
                    // Resetting to null makes the next fight retry the lookup.
                    Log.Warning($"Please check that table {currentTalentTable} exists in MOBATalent database", "Gameplay");
                    currentTalentTable = null;
                }
            }
        }

        void FirstSynchronizationFrameProcessed(object sender, EventArgs e)
        {
            firstSynchronizationFrameProcessed = true;
            // Catches up on name changes that arrived before the first frame, which the handler
            // ignored.
            ChosenTalentNamesChanged(null, null);
        }

        void PlayerCharacterChanged(object sender, GameObject e)
        {
            if (GameObject.Template != null)
            {
                currentCharacter = player.Character.GetComponent<CharacterComponent>();
            }
        }

        /// <summary>
        /// Only Level changes queue new choices.
        /// </summary>
        void PlayerPropertyChanged(Component sender, string propertyName)
        {
            if (propertyName == "Level")
            {
                CheckForNewTalents();
            }
        }

        void HumanPlayerConnectionStatusChanged(object sender, EventArgs e)
        {
            if (multiplayer.HumanPlayersConnected(player))
            {
                // Force the bot to no longer select the talent on behalf of the player
                botShouldMakeDecisionForDisconnectedPlayer = false;
                // Cancelling wakes every bot delay holding the old token; the new source serves
                // choices queued later.
                disconnectedPlayerCancellationTokenSource.Cancel();
                disconnectedPlayerCancellationTokenSource = new CancellationTokenSource();
            }
            else
            {
                // Both delay properties must be set before a disconnect, because .Value on an
                // unset Time? throws InvalidOperationException.
                DelayBeforeTalentsAreSelectedForDisconnectedPlayer =
                    player.TeamRelativeToLocalPlayerTeam() == Team.LocalPlayerTeam ? WhenAllyDisconnectedBeforeChoosingTalentsTheBotShouldPick_DelayBeforeBotPicksTalents.Value : WhenEnemyDisconnectedBeforeChoosingTalentsTheBotShouldPick_DelayBeforeBotPicksTalents.Value;
            }
        }

        /// <summary>
        /// Only adds talents. A name with no matching row, or one already mapped, is skipped, and
        /// names removed from the set stay in chosenTalents.
        /// </summary>
        void ChosenTalentNamesChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (firstSynchronizationFrameProcessed)
            {
                foreach (string newTalentName in ChosenTalentNames)
                {
                    if (!chosenTalents.Exists(ct => ct.TalentName == newTalentName))
                    {
                        foreach (MOBATalent mt in AllTalents)
                        {
                            if (mt.TalentName == newTalentName)
                            {
                                chosenTalents.Add(mt);
                                break;
                            }
                        }
                    }
                }
                // The HUD refresh and StatModifierChanged run on every call after the first frame,
                // even when no talent was added.
                hud.RefreshMOBAActionButtons();
                if (GameObject.Template != null)
                {
                    EventManager.SendMessage(hud, "PlayTextBurstEffect_HUD");
                }
                statModifierChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The delay before the bot picks for a disconnected player (set by the template through
        /// DelayBeforeTalentsAreSelectedForDisconnectedPlayer, per side below when it disconnects).
        /// </summary>
        private Time botTalentChoiceTaskDelay;

        /// <summary>
        /// The bot's delay before it picks for a disconnected ally, and for a disconnected enemy
        /// (set by the template).
        /// </summary>
        public Time? WhenAllyDisconnectedBeforeChoosingTalentsTheBotShouldPick_DelayBeforeBotPicksTalents { get; set; }
        public Time? WhenEnemyDisconnectedBeforeChoosingTalentsTheBotShouldPick_DelayBeforeBotPicksTalents { get; set; }

        /// <summary>
        /// Raised when a talent choice at a level waits for the player (the talents offered).
        /// </summary>
        public event Action<int, MOBATalent[]> TalentChoiceRequested;

        /// <summary>
        /// Offers the player the talents of its pending choice at that level and waits for the
        /// chosen one (the player's message or the bot's pick resolves it).
        /// </summary>
        private Task<MOBATalent> TalentChoiceTask(int level, MOBATalent[] talents)
        {
            // Reuses the entry that CheckForNewTalents queued for this level, which has no
            // TaskCompletionSource yet; otherwise it queues a new one.
            PendingTalentChoice pendingTalentChoice = pendingTalentChoices.FirstOrDefault(ptc => ptc.Level == level && ptc.TaskCompletionSource == null);
            if (pendingTalentChoice == null)
            {
                pendingTalentChoice = new PendingTalentChoice { Level = level };
                pendingTalentChoices.Add(pendingTalentChoice);
            }
            pendingTalentChoice.TalentsToChooseFrom = talents;
            pendingTalentChoice.TaskCompletionSource = new TaskCompletionSource<MOBATalent>();
            TalentChoiceRequested?.Invoke(level, talents);
            return pendingTalentChoice.TaskCompletionSource.Task;
        }

        /// <summary>
        /// The talents offered at a level: those of the talent table at that level.
        /// </summary>
        private MOBATalent[] CSGetTalentsToChooseFromAtGivenLevel(int level)
        {
            // Returns an empty array when AllTalents is null, that is, for objects without a
            // template.
            return AllTalents != null ? AllTalents.Where(talent => talent.Level == level).ToArray() : new MOBATalent[0];
        }

        private Time CSComputeDelayBeforeBotMakesABuyDecisionOnBehalfOfThePlayer()
        {
            return botTalentChoiceTaskDelay;
        }

        /// <summary>
        /// The bot picks one of the offered talents at random.
        /// </summary>
        private int CSComputeWhichTalentTheBotShouldPick(MOBATalent[] talentsToChooseFrom)
        {
            return GameRandom.NonDeterministic.Next(0, talentsToChooseFrom.Length);
        }

        /// <summary>
        /// One level's talent choice: the talents offered and the completion source that its task
        /// awaits.
        /// </summary>
        private class PendingTalentChoice
        {
            public int Level;
            public MOBATalent[] TalentsToChooseFrom;
            public TaskCompletionSource<MOBATalent> TaskCompletionSource;
        }
    }
}
