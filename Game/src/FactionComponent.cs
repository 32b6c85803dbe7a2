using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Ixtarex.Sequences;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Diagnostics;

namespace Game
{
    internal static class FactionVisibleExtensions {

        /// <summary>
        /// Sets the object's Bush (IFactionVisible).
        /// </summary>
        public static void SetBush(this IFactionVisible factionVisibleObject, BushComponent bush)
        {
            // Sets the bush as the object's visibility listener.
            factionVisibleObject.Bush = bush;
        }
    }

    /// <summary>
    /// Manage a faction. Every character must be a member of one and only one faction.
    /// </summary>
    [Scriptable]
    [Component("Gameplay/Faction")]
    public class FactionComponent : Component, IFastAccess
        #region Fields
    {
        #region Private
        private bool isPlayerFaction = false;
        private string healAndReviveVFX;

        private List<FactionComponent> enemiesList;
        private HashSet<FactionComponent> enemiesSet;
        private List<FactionComponent> alliesList;
        private HashSet<FactionComponent> alliesSet;
        private List<FactionComponent> neutralsList;
        private HashSet<FactionComponent> neutralsSet;

        private List<CharacterComponent> charactersInTheFaction;

        private List<CharacterComponent> aliveCharactersInTheFaction;

        /// <summary>
        /// Some objects should be visible only if near this faction's characters.
        /// Other objects should be visible only if out of the sight of this faction's characters.
        /// This collection stores these objects.
        /// </summary>
        private HashSet<IVisibilityListProvider> visibilityProviders;

        /// <summary>
        /// This collection stores all the faction visible objects that are in the visibility provider collection.
        /// It is initialized after the level is loaded and it is reused everytime the faction is updated.
        /// </summary>
        private HashSet<IFactionVisible> objectsVisibleByTheFaction;

        private GridComponent grid;

        internal static readonly RoutedEvent<FactionChangedEventArgs> FactionChangedEvent = new RoutedEvent<FactionChangedEventArgs>(RoutingStrategy.Bubble);

        /// <summary>
        /// Told when a character's faction changes (its FactionChangedEvent, reaching this faction).
        /// </summary>
        internal event RoutedEventHandler<FactionChangedEventArgs> EventFactionChanged
        {
            add { this.AddHandler(FactionChangedEvent, value); }
            remove { this.RemoveHandler(FactionChangedEvent, value); }
        }
        #endregion

        #region Events
        private EventHandler<CharacterComponent> characterAddedHandler;
        private EventHandler<CharacterComponent> characterRemovedHandler;
        private EventHandler allCharactersDeadHandler;
        #endregion

        private List<CharacterSpawnInfo> charactersToRevive;
        private MainCharacterManagerComponent mainCharacterManager;
        private GameplayComponent gameplay;

        private Game.Util.ApplicationRole applicationRole;

        private int? hashCode;

        #region Debug
        private static bool healWhenOutOfCombat = true;
        private static bool reviveWhenOutOfCombat = true;
        private static float reviveHealthPercentage = 0.2f;
        #endregion
        #endregion


        #region Properties
        public bool IsPlayerFaction
        {
            get { return isPlayerFaction; }
            set { isPlayerFaction = value; }
        }

        /// <summary>
        /// The race of the faction's side; the MOBA grid counts the towers of a Zangoos faction apart.
        /// </summary>
        public enum RaceType
        {
            None,
            Zangoos
        }

        public RaceType Race { get; set; }

        /// <summary>
        /// The player's side is Ally; a faction the player's side fights is Enemy; any other None.
        /// </summary>
        public FactionType Type
        {
            get
            {
                if (isPlayerFaction)
                    return FactionType.Ally;
                if (enemiesList != null && enemiesList.Exists(f => f.IsPlayerFaction))
                    return FactionType.Enemy;
                return FactionType.None;
            }
        }

        FactionType? factionData;
        /// <summary>
        /// The side the faction counts as: its Type unless set (a barrel set to None is ignored
        /// by the enemies).
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public FactionType FactionData
        {
            get { return factionData ?? Type; }
            set { factionData = value; }
        }

        [FileName("*.tx", "*.*")]
        [PrePool(4,4)] // Used by heal and revive conditions
        public string HealAndReviveVFX
        {
            set { healAndReviveVFX = value; }
        }

        public List<FactionComponent> enemies
        {
            set
            {
                enemiesList = value;
                // The set is a copy taken at assignment, so later changes to the list do not reach
                // it. Assigning null throws, because HashSet rejects a null collection.
                enemiesSet = new HashSet<FactionComponent>(enemiesList);
            }
        }

        /// <summary>
        /// The sides that share this faction's vision: its own Type and its allies'.
        /// </summary>
        public FactionType[] Allies
        {
            get { return new[] { Type }.Concat(alliesList?.Select(f => f.Type) ?? Enumerable.Empty<FactionType>()).Distinct().ToArray(); }
        }

        public List<FactionComponent> allies
        {
            set
            {
                alliesList = value;
                alliesSet = new HashSet<FactionComponent>(alliesList);
            }
        }

        public List<FactionComponent> neutrals
        {
            set
            {
                neutralsList = value;
                neutralsSet = new HashSet<FactionComponent>(neutralsList);
            }
        }

        /// <summary>
        /// List of all the characters that are currently in the faction, regardless they are dead or alive.
        /// </summary>
        public IEnumerable<CharacterComponent> CharactersInTheFaction
        {
            get
            {
                // Read-only view over the live list: callers see later changes, and enumerating it
                // while characters are added or removed throws.
                return charactersInTheFaction.AsReadOnly();
            }
        }

        /// <summary>
        /// List of all the characters that are alive in the faction.
        /// </summary>
        public IEnumerable<CharacterComponent> AliveCharactersInTheFaction
        {
            get
            {
                return aliveCharactersInTheFaction.AsReadOnly();
            }
        }

        /// <summary>
        /// Number of characters in the faction, regardless they are dead or alive.
        /// </summary>
        [Scriptable]
        public int NumberOfCharactersInTheFaction
        {
            get { return charactersInTheFaction.Count; }
        }

        /// <summary>
        /// Returns an enumerable reference to the Visibility Provider collection
        /// </summary>
        private IEnumerable<IVisibilityListProvider> VisibilityProviders
        {
            get
            {
                return visibilityProviders;
            }
        }

        /// <summary>
        /// Return an enumerable reference to the list of objects that this faction should see only if it's near these objects.
        /// </summary>
        internal IEnumerable<CharacterComponent> CharactersVisibleByTheFaction
        {
            get
            {
                // Distinct removes characters reported by more than one provider. The query runs
                // again on every enumeration.
                return visibilityProviders.SelectMany(x => x.NearbyCharacters(this)).Distinct();
            }
        }
        #endregion

        #region Properties: Debug
        /// <summary>
        /// Should Heal WhenOutOfCombat.
        /// </summary>
        [Debug("Gameplay")]
        public static bool HealWhenOutOfCombat
        {
            set { healWhenOutOfCombat = value; }
        }
        /// <summary>
        /// Should Revive when Out Of Combat
        /// </summary>
        [Debug("Gameplay")]
        public static bool ReviveWhenOutOfCombat
        {
            set { reviveWhenOutOfCombat = value; }
        }
        /// <summary>
        /// Set revive health Percentage. Default 0.2f for 20% Heath.
        /// </summary>
        [Debug("Gameplay"), DebugRange(0f, 1f)]
        public static float ReviveHealthPercentage
        {
            set { reviveHealthPercentage = value; }
        }
        #endregion

        #region Scriptable

        #region Events
        public event EventHandler<CharacterComponent> OnCharacterAdded
        {
            add { characterAddedHandler += value; }
            remove { characterAddedHandler -= value; }
        }
        public event EventHandler<CharacterComponent> OnCharacterRemoved
        {
            add { characterRemovedHandler += value; }
            remove { characterRemovedHandler -= value; }
        }
        [Scriptable]
        public event EventHandler AllCharactersDead
        {
            add { allCharactersDeadHandler += value; }
            remove { allCharactersDeadHandler -= value; }
        }
        #endregion
        #endregion

        #region Shared buffs

        private readonly List<BuffData> buffs = new List<BuffData>();

        /// <summary>
        /// The buffs the faction holds (a faction buff sharer shares them with its members).
        /// </summary>
        public List<BuffData> Buffs
        {
            get { return buffs; }
        }

        public event EventHandler<BuffComponent.BuffEventArgs> BuffAdded;

        public event EventHandler<BuffComponent.BuffEventArgs> BuffRemoved;

        /// <summary>
        /// The faction takes the buff; BuffAdded is raised when it did not hold it yet.
        /// </summary>
        public void AddBuff(BuffData buff)
        {
            if (buffs.Contains(buff))
                return;
            buffs.Add(buff);
            BuffAdded?.Invoke(this, new BuffComponent.BuffEventArgs { Buff = buff });
        }

        /// <summary>
        /// The faction drops the buff; BuffRemoved is raised when it held it.
        /// </summary>
        public void RemBuff(BuffData buff)
        {
            if (buffs.Remove(buff))
                BuffRemoved?.Invoke(this, new BuffComponent.BuffEventArgs { Buff = buff });
        }

        #endregion
        
        private MainCharacterManagerComponent MainCharacterManager
        {
            get
            {
                // Looked up again while null; the first non-null result is cached.
                if (mainCharacterManager == null)
                {
                    mainCharacterManager = GameObject.GetComponent<MainCharacterManagerComponent>();
                }

                return mainCharacterManager;
            }
        }

        /// <summary>
        /// The faction's name: its object's name when made (the level's "Neutral", ...), kept once it is destroyed.
        /// </summary>
        public string FactionName { get; private set; }

        protected override void OnCreate()
        {
            base.OnCreate();
            FactionName = GameObject?.Name;
            Factions.Instance.Add(this);
        }

        protected override void OnDestroy()
        {
            Factions.Instance.Remove(this);
            base.OnDestroy();
        }

        public override void OnStart()
        {
            GameObject shared = GameObject.Find("Shared");
            if (shared != null)
            {
                // The shared faction receives these same list instances, so the three Adds below
                // also appear in its own lists, and it ends up listing itself. Whenever a Shared
                // child exists, enemies, allies and neutrals must be assigned before OnStart.
                FactionComponent sharedFaction = shared.GetComponent<FactionComponent>();
                sharedFaction.enemies = enemiesList;
                sharedFaction.allies = alliesList;
                sharedFaction.neutrals = neutralsList;
                enemiesList.Add(sharedFaction);
                alliesList.Add(sharedFaction);
                neutralsList.Add(sharedFaction);
            }

            // Member lists are created here, so AddCharacter, RemoveCharacter and the read-only
            // views fail before OnStart.
            charactersInTheFaction = new List<CharacterComponent>();
            aliveCharactersInTheFaction = new List<CharacterComponent>();
            visibilityProviders = new HashSet<IVisibilityListProvider>();
            objectsVisibleByTheFaction = new HashSet<IFactionVisible>();
            charactersToRevive = new List<CharacterSpawnInfo>();

            mainCharacterManager = GameObject.GetComponent<MainCharacterManagerComponent>();
            grid = World.Root.GetComponent<GridComponent>(true);
            gameplay = World.Root.GetComponent<GameplayComponent>(true);
            // The faction's object is synchronized: a character's or player's faction reaches the clients as its network id.
            World.Root.GetComponent<SynchronizationComponent>(true)?.AllowSynchronization(GameObject, true);

            // A character raises its spawn on itself; every one goes up to the world.
            World.AddHandler<CharacterSpawnedEventArgs>(CharacterComponent.CharacterSpawnedEvent, this.OnCharacterSpawned);
            World.AddHandler<CharacterUnspawnedEventArgs>(CharacterComponent.CharacterUnspawnedEvent, this.OnCharacterUnspawned);

            // These subscriptions exist only on the server. OnStop removes them under the same
            // check, so the application's role must not change between start and stop.
            if (new Game.Util.ApplicationRole(World).IsServerOrClientOffline)
            {
                GameManager.GameplayManager.EncounterManager.OnUpdateEncounterCompleted += OnEncounterCompleted;
                GameManager.GameplayManager.EncounterManager.OnUpdateWaveCompleted += OnWaveCompleted;
                this.GameObject.GetComponent<HealthComponent>().DamageReceivedEvent += this.FactionCharacterDead;
                World.Root.GetComponent<FightManagerComponent>(true).FightOverEvent += OnFightOver;
            }
        }

        public override void OnStop()
        {
            World.RemoveHandler<CharacterSpawnedEventArgs>(CharacterComponent.CharacterSpawnedEvent, this.OnCharacterSpawned);
            World.RemoveHandler<CharacterUnspawnedEventArgs>(CharacterComponent.CharacterUnspawnedEvent, this.OnCharacterUnspawned);
            if (new Game.Util.ApplicationRole(World).IsServerOrClientOffline)
            {
                GameManager.GameplayManager.EncounterManager.OnUpdateEncounterCompleted -= OnEncounterCompleted;
                GameManager.GameplayManager.EncounterManager.OnUpdateWaveCompleted -= OnWaveCompleted;
                this.GameObject.GetComponent<HealthComponent>().DamageReceivedEvent -= this.FactionCharacterDead;
                World.Root.GetComponent<FightManagerComponent>(true).FightOverEvent -= OnFightOver;
            }
        }

        public override void OnPostUpdate()
        {
            if (charactersToRevive.Count > 0)
            {
                // Iterating backwards keeps RemoveAt from skipping the entry that follows.
                for (int i = charactersToRevive.Count - 1; i >= 0; i--)
                {
                    CharacterSpawnInfo charInfo = charactersToRevive[i];
                    charInfo.ReviveTimer -= World.DeltaTime;

                    if (charInfo.ReviveTimer <= 0)
                    {
                        // A player character the main character manager no longer knows is dropped
                        // instead of respawned.
                        if (charInfo.Type == CharacterType.Champion && MainCharacterManager.GetCharacter(charInfo.HeroID) == null)
                        {
                            // Player character was disconnected
                            charactersToRevive.RemoveAt(i);
                            continue;
                        }

                        CharacterComponent character = GameManager.GameplayManager.SpawnCharacter(
                            charInfo.HeroID, charInfo.HeroID, charInfo.SpawnPosition, charInfo.SpawnRotation, charInfo.ZeroBasedLevel, charInfo.AttributeModifiers
                        );

                        // A revived character starts with attacks, speed and movement disabled and
                        // is placed at its spawn position wrapped onto the grid path.
                        character.DisesAttackAndSpeed = true;
                        character.GameObject.GetComponent<CharacterMovementComponent>().DisableMovement = true;
                        // grid comes from OnStart, so a scene without a GridComponent fails here.
                        character.Position = grid.WrapPositionOnPath(charInfo.SpawnPosition);

                        charactersToRevive.RemoveAt(i);
                    }
                }
            }
        }

        private void UpdateFactionCharacterVisibilityList()
        {
            // The set is reused across updates, so it is cleared first and refilled only with
            // objects that belong to this faction.
            objectsVisibleByTheFaction.Clear();

            foreach (CharacterComponent charInList in CharactersVisibleByTheFaction)
            {
                foreach (IFactionVisible gameObjectVisibleComp in charInList.VisibleCharacterFactions)
                {
                    if (gameObjectVisibleComp.Faction == this)
                    {
                        objectsVisibleByTheFaction.Add(gameObjectVisibleComp);
                    }
                }
            }
        }
        #region Private Methods

        #region Event Handling

        private void OnCharacterSpawned(IRoutedEventNode sender, CharacterSpawnedEventArgs e)
        {
            // Every faction hears every spawn: each takes its own characters, "Neutral" those of none.
            if (!IsOwnCharacter(e.Character))
                return;

            CharacterType type = e.Character.GameObject.GetComponent<CharacterComponent>().CharacterType;

            // Spawns without a faction go to the scene's unique "Neutral" object, which must exist
            // and carry a FactionComponent.
            var faction = e.Character.Faction == null ? World.Root.GetComponentInChildren<FactionComponent>("Neutral") : this;

            // A repeated spawn event for an existing member is ignored.
            if (faction.charactersInTheFaction.Contains(e.Character))
                return;

            if (faction.isPlayerFaction && type == CharacterType.Champion)
            {
                // Only the server frees the cell at the current position and derives CurrentCell
                // from it. Every role then fills CurrentCell with the character.
                if (new Game.Util.ApplicationRole(World).IsServerOrClientOffline)
                {
                    grid.Remove(e.Character);
                    ((IFactionVisible)e.Character).Cell = grid.GetCell(e.Character.GameObject.LocalPosition);
                }

                grid.UpdatePosition(e.Character);
            }

            faction.AddCharacter(e.Character);
        }

        private void OnCharacterUnspawned(IRoutedEventNode sender, CharacterUnspawnedEventArgs e)
        {
            if (!IsOwnCharacter(e.Character))
                return;

            var faction = e.Character.Faction == null ? World.Root.GetComponentInChildren<FactionComponent>("Neutral") : this;
            CharacterComponent character = e.Character.GameObject.GetComponent<CharacterComponent>();

            // Ignored when the character is not a member of that faction.
            if (!faction.charactersInTheFaction.Contains(character))
                return;
            
            // Membership is dropped before the grid cell is freed.
            faction.RemoveCharacter(character);

            if (faction.isPlayerFaction && character.CharacterType == CharacterType.Champion)
            {
                    // The cell is read before ClearCell; on the server it is kept as the
                    // character's CurrentCell.
                    GridComponent.Cell curCell = grid.GetCell(e.Character.GameObject.LocalPosition);
                    grid.Remove(character);

                    if (new Game.Util.ApplicationRole(World).IsServerOrClientOffline)
                    {
                        ((IFactionVisible)character).Cell = curCell;
                    }
            }
        }

        /// <summary>
        /// The character is of this faction, or of none and this is the level's "Neutral".
        /// </summary>
        private bool IsOwnCharacter(CharacterComponent character)
        {
            return character.Faction == this || (character.Faction == null && GameObject.Name == "Neutral");
        }

        private void OnEncounterCompleted(object sender, EventArgs e)
        {
            // Encounter end and wave end use different conditions to decide on healing or revival.
            HealOrRevive(new HealOrReviveOutOfCombat());
        }

        private void OnWaveCompleted(object sender, EventArgs e)
        {
            HealOrRevive(new HealOrReviveOnLog());
        }

        private void HealOrRevive(IFactionHealOrReviveCondition healOrReviveCondition)
        {
            // Healing or revival happens only when the condition allows it for this faction.
            if (healOrReviveCondition.CanHealOrRevive(this))
            {
                healOrReviveCondition.HealOrRevive(this);
            }
        }

        private void FactionCharacterDead(object sender, DamageReceivedEventArgs e)
        {
            CharacterComponent characterDead = GameObject.GetComponent<CharacterComponent>();
            aliveCharactersInTheFaction.Remove(characterDead);

            // Only the player faction reports a lost fight, and only on a lethal hit that leaves
            // the alive list empty.
            if (e.IsLethalHit && this.isPlayerFaction && this.AliveCharactersInTheFaction.Count() == 0)
            {
                EncounterManager encounterManager = GameManager.GameplayManager.EncounterManager;
                encounterManager.ProcessFightLost(new FightOverEventArgs(encounterManager.CurrentWave, encounterManager.Result));
            }
        }

        private void OnFightOver(object sender, FightOverEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// True when the object is a character of one of this faction's enemies.
        /// </summary>
        public bool IsHostile(GameObject gameObject)
        {
            CharacterComponent character = gameObject.GetComponent<CharacterComponent>();
            return character != null && character.Faction != null && enemiesSet != null && enemiesSet.Contains(character.Faction);
        }

        public void AddCharacter(CharacterComponent character)
        {
            if (charactersInTheFaction.Contains(character))
                return;
            
            // Removing the character from its previous faction first keeps it in exactly one
            // faction; GetFactionComponent must not return null here.
            character.Faction.RemoveCharacter(character);
            character.SetFaction(this);
            // The level's grid lists the character once its faction is attributed.
            grid?.Add(character);

            charactersInTheFaction.Add(character);
            // Dead characters join as members but not as alive members.
            if (!character.IsDead)
                aliveCharactersInTheFaction.Add(character);

            // AllCharactersDead is raised on a lethal hit once no alive members remain.
            character.Health.DamageReceivedEvent += MemberDamageReceived;
            character.ReviveEvent += MemberRevived;

            // Raised after both lists are updated.
            characterAddedHandler?.Invoke(this, character);
        }

        /// <summary>
        /// A member's lethal hit that leaves no alive member raises AllCharactersDead. The same
        /// method is added and removed, so removing a member unhooks it.
        /// </summary>
        private void MemberDamageReceived(object sender, DamageReceivedEventArgs e)
        {
            // The member killed is no longer alive.
            if (e.IsLethalHit)
                aliveCharactersInTheFaction.Remove(((HealthComponent)sender).GameObject.GetComponent<CharacterComponent>());
            if (e.IsLethalHit && this.AliveCharactersInTheFaction.Count() == 0)
            {
                allCharactersDeadHandler?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A revived member is alive again.
        /// </summary>
        private void MemberRevived(object sender, EventArgs e)
        {
            if (!aliveCharactersInTheFaction.Contains((CharacterComponent)sender))
                aliveCharactersInTheFaction.Add((CharacterComponent)sender);
        }

        public void RemoveCharacter(CharacterComponent character)
        {
            if (!charactersInTheFaction.Contains(character))
                return;
            
            character.Health.DamageReceivedEvent -= MemberDamageReceived;
            character.ReviveEvent -= MemberRevived;

            // Reset to Neutral only if the character still points here. When AddCharacter on
            // another faction calls this, that faction assigns itself right afterwards.
            if (character.Faction == this)
            {
                character.SetFaction(World.Root.GetComponentInChildren<FactionComponent>("Neutral"));
            }

            // UnregisterForDestroy is called only for active objects.
            if (character.GameObject.Active)
                character.UnregisterForDestroy();

            // Raised before the lists change, so handlers still see the character as a member.
            characterRemovedHandler?.Invoke(this, character);
            charactersInTheFaction.Remove(character);
            aliveCharactersInTheFaction.Remove(character);
        }

        [Remote]
        public void DummyRPC()
        {
            Log.Info("This is not a real RPC, I'm just here to initialize the sync mechanism for this gameobject");
        }
        #region Visibility Methods
        /// <summary>
        /// Add a visibility provider object to the faction's collection
        /// </summary>
        /// <param name="visibilityProvider">Visibility Provider object</param>
        internal void AddVisibilityProvider(IVisibilityListProvider visibilityProvider)
        {
            // Backed by a HashSet, so adding a provider twice or removing one that is absent
            // changes nothing.
            visibilityProviders.Add(visibilityProvider);
        }
        /// <summary>
        /// Remove a visibility provider object from the faction's collection
        /// </summary>
        /// <param name="visibilityProvider">Visibility Provider object</param>
        internal void RemoveVisibilityProvider(IVisibilityListProvider visibilityProvider)
        {
            visibilityProviders.Remove(visibilityProvider);
        }
        #endregion
        #endregion

        #region Fast Access
        /// <summary>
        /// No fast tokens are supported, so every token throws.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                default:
                    throw new FastAccessException(token);
            }
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>();
        #endregion
    }
}
