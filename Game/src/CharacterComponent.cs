using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Game.Util;
using Component = Ixtarex.Engine.Component;

namespace Game
{
    [Scriptable]
    [Component("Character/Character", false)]
    public partial class CharacterComponent : Component, ITargetable, ISelectable, IDamageable, ICharacterStateEffect, IRecyclableCharacterComponent, IFactionVisible, IMovable
    {
        #region Editor properties
        string heroID;
        string family;
        Element _element;
        bool canSwapElement;
        bool awakened;
        CharClass characterClass;
        string statsTable;
        CharacterType characterType;
        bool isSlow;
        MinimapIconType minimapIconType;
        float valueAsTarget;
        bool locked;
        bool simpleCharacter;
        CharacterSpawnInfo _spawnInfo;
        int spawnDescriptorId;
        string petObject;
        PetComponent pet;
        bool staticCharacter;
        string staticCharacterContainingArea;
        float unstackingRadius;
        float aggroRange;
        float hitBoxRadius;
        float damageKnockbackResistance;

        // Synchronized: a client's copy of a character made from the game's base character takes the server's hero,
        // and with it its hero's stats
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.MANUAL)]
        public string HeroID
        {
            get { return heroID; }
            set
            {
                if (heroID == value)
                    return;
                heroID = value;
                if (Started && Stats != null)
                    Stats.Init(Stats.ZeroBasedStar, Stats.ZeroBasedLevel);
            }
        }

        string selectedAwakenedSelector;

        /// <summary>
        /// The template of the character's awakened effects, when one is selected (template-set);
        /// a change is reported through PropertyChanged.
        /// </summary>
        public string SelectedAwakenedSelector
        {
            get { return selectedAwakenedSelector; }
            set
            {
                if (selectedAwakenedSelector == value)
                    return;
                selectedAwakenedSelector = value;
                Notify(value);
            }
        }
        /// <summary>
        /// The character's seed (template-set): the same seed gives the same per-character choices,
        /// such as whether its misses are shown.
        /// </summary>
        public int Seed { get; set; }
        public string Family
        {
            get { return family; }
            set { family = value; }
        }
        public Element Element
        {
            get { return _element; }
            set { _element = value; }
        }
        public bool CanSwapElement
        {
            set { canSwapElement = value; }
        }
        public bool Awakened
        {
            get { return awakened; }
            set { awakened = value; }
        }
        /// <summary>
        /// The character's settings by name (template-set).
        /// </summary>
        public CharacterConfig Config { get; set; } = new CharacterConfig();
        /// <summary>
        /// What the character's controller shows by element (template-set).
        /// </summary>
        public CharacterControllerData ControllerData { get; set; } = new CharacterControllerData();
        /// <summary>
        /// A variant of another character (template-set): its foes give it no move-speed boost.
        /// </summary>
        public bool IsVariant { get; set; }
        /// <summary>
        /// Where the character stands with the level's encounters.
        /// </summary>
        public enum EncounterStates
        {
            NotInEncounter,
            BeforeEncounter,
            DuringEncounter,
            AfterEncounter
        }
        /// <summary>
        /// Where the character stands with the level's encounters: NotInEncounter until an
        /// encounter sets it.
        /// </summary>
        [TemplateIgnore(true)]
        public EncounterStates EncounterState { get; set; }
        public CharClass CharacterClass
        {
            get { return characterClass; }
            set { characterClass = value; }
        }
        [Browsable(false)]
        [TemplateIgnore(true)]
        public string StatsTable
        {
            set { statsTable = value; }
        }
        public string ElementalRelationOverridePrefix
        {
            set { }
        }


        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.MANUAL)]
        public CharacterType CharacterType
        {
            get { return characterType; }
            set { characterType = value; }
        }

        [Scriptable]
        public bool IsBuilding  { get; }
        [Scriptable]
        public bool IsMobaBuilding { get { return (CharacterType & CharacterType.MobaBuilding) != 0; } }
        [Scriptable]
        public bool IsMinion { get; }
        [Scriptable]
        public bool IsChampion { get { return (CharacterType & CharacterType.Champion) != 0; } }
        [Scriptable]
        public bool IsJungleCreep { get; }
        [Scriptable]
        public bool IsJungleCreepBoss { get; }

        [Scriptable]
        public bool IsSlow
        {
            set { isSlow = value; }
        }
        public MinimapIconType MinimapIconType
        {
            set { minimapIconType = value; }
        }
        public float ValueAsTarget
        {
            set { valueAsTarget = value; }
        }

        [Browsable(false), TemplateIgnore(true)]
        public bool Locked
        {
            set { locked = value; }
        }
        public bool SimpleCharacter
        {
            set { simpleCharacter = value; }
        }

        [Browsable(false), TemplateIgnore(true)]
        public CharacterSpawnInfo SpawnInfo
        {
            get { return _spawnInfo; }
            set { _spawnInfo = value; }
        }
        public int SpawnDescriptorId
        {
            set { spawnDescriptorId = value; }
        }
        
        void SendBroadcastCharacterSpawnInfo(CharacterSpawnInfo spawnInfo, int spawnDescriptorId, RemoteSource source)
        {
            if (spawnInfo != null)
            {
                if (_applicationRole.IsMultiplayerServer && (_applicationRole.IsServerOrClientMultiplayer))
                {
                    BroadcastCharacterSpawnInfo(spawnInfo, spawnDescriptorId);
                }
            }
        }

        [Remote(RemoteAttribute.Permission.ServerOnly, RemoteAttribute.Permission.OwnerOnly, true, false)]
        void BroadcastCharacterSpawnInfo(CharacterSpawnInfo spawnInfo, int spawnDescriptorId)
        {
            if ((spawnInfo == null) && (spawnDescriptorId < 0))
                return;

            if (IsOwner)
            {
                _spawnInfo = spawnInfo;
                this.spawnDescriptorId = spawnDescriptorId;
                return;
            }

            if (_applicationRole.IsServerOrClientMultiplayer)
            {
                _spawnInfo = spawnInfo;
                this.spawnDescriptorId = spawnDescriptorId;
            }
        }

        [FileName("*.tx", "*.*")]
        public string PetObject
        {
            set
            {
                petObject = value;
            }
        }

        public bool StaticCharacter
        {
            set { staticCharacter = value; }
        }

        [Browsable(false), TemplateIgnore(true)]
        public string StaticCharacterContainingArea
        {
            get { return staticCharacterContainingArea; }
            private set { staticCharacterContainingArea = value; }
        }

        public float UnstackingRadius
        {
            set { unstackingRadius = value; }
        }
        public float AggroRange
        {
            get { return aggroRange; }
            set { aggroRange = value; }
        }
        /// <summary>
        /// How far the character's auto attack reaches: its auto-attack skill's range.
        /// </summary>
        [TemplateIgnore(true), Browsable(false)]
        public float AttackRange
        {
            get { return AutoAttackSkill.Range; }
        }
        [Radius]
        public float HitBoxRadius
        {
            get { return hitBoxRadius; }
            set { hitBoxRadius = value; }
        }
        public float DamageKnockbackResistance
        {
            set { damageKnockbackResistance = value; }
        }

        public Time MOBAVisionRecoveryDuration
        {
            set { }
        }

        GridComponent.Cell cell;
        internal GridComponent.Cell Cell
        {
            get { return cell; }
            set { cell = value; }
        }

        BushComponent _bush;
        internal BushComponent Bush
        {
            get { return _bush; }
            set { _bush = value; }
        }
        #endregion

        static EventHandler<TrackProgressionDeathEventArgs> trackJungleBossDeath;
        public static event EventHandler<TrackProgressionDeathEventArgs> TrackJungleBossDeathEvent
        {
            add { trackJungleBossDeath = (EventHandler<TrackProgressionDeathEventArgs>)Delegate.Combine(trackJungleBossDeath, value); }
            remove { trackJungleBossDeath = (EventHandler<TrackProgressionDeathEventArgs>)Delegate.Remove(trackJungleBossDeath, value); }
        }

        List<TowerComponent> enemyTowersWithinRange;
        internal List<TowerComponent> EnemyTowersWithinRange
        {
            set { enemyTowersWithinRange = value; }
        }
        List<TowerComponent> alliedTowersWithinRange;
        internal List<TowerComponent> AlliedTowersWithinRange
        {
            set { alliedTowersWithinRange = value; }
        }
        List<CharacterComponent> enemyChampionsNearby;
        internal List<CharacterComponent> EnemyChampionsNearby
        {
            set { enemyChampionsNearby = value; }
        }

        List<CharacterComponent> alliedChampionsNearby;
        internal List<CharacterComponent> AlliedChampionsNearby
        {
            set { alliedChampionsNearby = value; }
        }

        internal void RemovePreviousTarget(bool stopAutoAttack = true)
        {
            if (target != null)
            {
                (target as CharacterComponent)?.UnregisterTarget(this);
                target = null;
                SetHumanInput(new ChangeTargetAction(null));
                if (stopAutoAttack)
                {
                    AutoAttackSkill.StopAutoAttackReachTarget(true);
                }
            }
        }

        internal void RegisterTarget(SkillTarget action)
        {
            if (target != null)
            {
                (target as CharacterComponent)?.UnregisterTarget(this);
            }

            if (action.Target != null)
            {
                target = action.Target;
                (target as CharacterComponent)?.RegisterTarget(this);
                GoTo(action.Target.Position);
            }
            else
            {
                if (action.Position.HasValue)
                {
                    TargetPickedByPlayer = null;
                    SetHumanInput(new GoToAction(action.Position.Value));
                }
            }
        }
        
        internal void RemoveTarget()
        {
            if (target != null)
            {
                (target as CharacterComponent)?.UnregisterTarget(this);
                target = null;
            }
        }

        // A character can be selected until something (a skill's sequence) makes it unselectable.
        bool canBeSelected = true;
        [Scriptable, Browsable(false), TemplateIgnore(true)]
        public bool CanBeSelected
        {
            set
            {
                if (canAlwaysBeSelectedByAllies)
                {
                    visible = value;
                }
                else
                {
                    visible = false;
                    canBeSelected = value;
                }
                OnPropertChanged("CanBeSelected");
            }
            get
            {
                return canBeSelected;
            }
        }

        bool canAlwaysBeSelectedByAllies;
        public bool CanAlwaysBeSelectedByAllies
        {
            set { canAlwaysBeSelectedByAllies = value; }
        }

        bool visible;
        bool isInvisible;
        bool isSkillInvisible;
        bool wasInvisibleWhenKilled;
        bool _isSeenByLocalPlayer;

        LaneComponent lane;
        float distSqAlongLaneSegment;
        int closestLaneSegmentIndex;
        LaneComponent[] lanes;

        [TemplateIgnore(true)]
        public bool IsInvisible
        {
            set
            {
                isInvisible = value;
                if (visibilityProvider != null)
                    visibilityProvider.NotifyVisibilityChanged();

                UpdateHealthBarVisibility();
            }
        }

        public bool IsSkillInvisible
        {
            set
            {
                isSkillInvisible = value;
                if (visibilityProvider != null)
                    visibilityProvider.NotifyVisibilityChanged();

                UpdateHealthBarVisibility();
            }
        }

        public bool WasInvisibleWhenKilled
        {
            set
            {
                wasInvisibleWhenKilled = value;
            }
        }

        public bool IsVisibleByTargeting
        {
            set
            {
                if (value)
                {
                    IsInvisible = false;
                    IsSkillInvisible = false;
                }

                UpdateHealthBarVisibility();
            }
        }

        [TemplateIgnore(true)]
        public bool IsInvulnerable { get; set; }
        public bool IsSeenByLocalPlayer
        {
            set
            {
                if (_isSeenByLocalPlayer != value)
                {
                    _isSeenByLocalPlayer = value;
                    UpdateHealthBarVisibility();
                }
            }
        }

        /// <summary>
        /// Seen in the game: selectable-visible and hidden by no invisibility. Its change is
        /// notified as "Visible".
        /// </summary>
        public bool Visible
        {
            get { return visible && !isInvisible && !isSkillInvisible; }
        }

        /// <summary>
        /// A simple character (template flag SimpleCharacter) is a dummy: the game's visuals such
        /// as its shadow blob leave it out.
        /// </summary>
        public bool IsDummy
        {
            get { return simpleCharacter; }
        }

        void UpdateHealthBarVisibility()
        {
            OnPropertChanged("Visible");
            if (_isSeenByLocalPlayer)
            {
                if (visible && !isInvisible && !isSkillInvisible)
                {
                    healthBars.RegisterCharacter(GameObject);
                }
                else
                {
                    healthBars.UnregisterCharacter(GameObject);
                }
            }
        }

        public bool IsTargetedByProjectile { get { return projectilesTargetingThisCharacter.Count > 0; } }

        public string GetFirstProjectileTargetingThisCharacter
        {
            get
            {
                if (projectilesTargetingThisCharacter.Count > 0)
                {
                    return projectilesTargetingThisCharacter.First().GameObject.Name;
                }

                return null;
            }
        }

        public bool CanSpreadOut
        {
            set
            {
            }
        }

        [Browsable(false), TemplateIgnore(true)]
        public bool IsSpawned { get; private set; } = false;

        /// <summary>
        /// Goes up from the character to its world, where the factions hear it.
        /// </summary>
        internal static readonly RoutedEvent<CharacterSpawnedEventArgs> CharacterSpawnedEvent = new RoutedEvent<CharacterSpawnedEventArgs>(RoutingStrategy.Bubble);
        /// <summary>
        /// Told when this character spawns (its CharacterSpawnedEvent, raised on it).
        /// </summary>
        internal event RoutedEventHandler<CharacterSpawnedEventArgs> EventCharacterSpawned
        {
            add { this.AddHandler(CharacterSpawnedEvent, value); }
            remove { this.RemoveHandler(CharacterSpawnedEvent, value); }
        }
        internal static readonly RoutedEvent<DamageDealtEventArgs> DamageDealtRoutedEvent = new RoutedEvent<DamageDealtEventArgs>();
        public static readonly RoutedEvent<CharacterDeathEventArgs> CharacterDeathEvent = new RoutedEvent<CharacterDeathEventArgs>();
        /// <summary>
        /// Goes up from the character to its world, as its spawn does.
        /// </summary>
        internal static readonly RoutedEvent<CharacterUnspawnedEventArgs> CharacterUnspawnedEvent = new RoutedEvent<CharacterUnspawnedEventArgs>(RoutingStrategy.Bubble);
        HashSet<SkillProjectileComponent> projectilesTargetingThisCharacter = new HashSet<SkillProjectileComponent>();

        #region AggroValue
        class AggroValue
        {
            public CharacterComponent character;
            public float value;

            public AggroValue(CharacterComponent character, float value)
            {
                this.character = character;
                this.value = value;
            }
        }

        List<AggroValue> aggroValues = new List<AggroValue>();

        float highestAggroValue = 0f;

        void ComputeHighestAggroValue()
        {
            highestAggroValue = 0f;
            foreach (AggroValue av in aggroValues)
            {
                float currentAggroValue = av.value - Distance(av.character.Position);
                if (currentAggroValue > highestAggroValue)
                    highestAggroValue = currentAggroValue;
            }
        }

        /// <summary>
        /// A character that takes this one as its target: its aggro range counts toward the
        /// highest aggro value until it lets go.
        /// </summary>
        public void RegisterTarget(CharacterComponent attacker)
        {
            if (!aggroValues.Exists(av => av.character == attacker))
                aggroValues.Add(new AggroValue(attacker, attacker.aggroRange));
            ComputeHighestAggroValue();
        }

        public void UnregisterTarget(CharacterComponent attacker)
        {
            aggroValues.RemoveAll(av => av.character == attacker);
            ComputeHighestAggroValue();
        }

        float Distance(Vector3 position)
        {
            return (position - Position).Length;
        }
        #endregion

        public bool HasAI { get; private set; }

        public bool HasAnyAI {
            get
            {
                return (HasAI);
            }
        }

        bool hasAIController;
        bool isPlayerCharacter;
        [TemplateIgnore(true)]
        public bool IsPlayer { get; internal set; }

        public CharacterRole Role { get; private set; }

        AutoAttackSkillComponent autoAttackSkill;

        bool isPlayer;
        public bool IsControlledByHumanPlayer
        {
            get { return isPlayer; }
            set
            {
                isPlayer = value;
                if (Stats != null)
                {
                    Stats.ForceApplication();
                }

                UpdateHealthBarVisibility();
            }
        }

        public bool MobaCheatDamageMultiplier { set { } }

        public bool WakeUpEncounter { set; get; }

        bool isDying;
        bool isReviving;

        [TemplateIgnore(true), Browsable(false)]
        internal AutoAttackSkillComponent AutoAttackSkill
        {
            get { return autoAttackSkill; }
            private set { autoAttackSkill = value; }
        }

        [Browsable(false), TemplateIgnore(true), Scriptable]
        public bool IsDead { get { return health != null && !health.Alive; } }

        /// <summary>
        /// Whether the player's controls may drive the character (a scripted sequence may take it).
        /// </summary>
        public enum ControlledState
        {
            Controllable,
            Uncontrollable,
        }

        ControlledState currentControlState;

        [Browsable(false), TemplateIgnore(true)]
        public ControlledState CurrentControlState
        {
            get { return currentControlState; }
            set
            {
                bool wasInControl = InControl;
                currentControlState = value;
                if (InControl != wasInControl)
                    Notify(InControl, nameof(InControl));
            }
        }

        /// <summary>
        /// Whether the player's controls drive the character now (its CurrentControlState); a change
        /// is told through PropertyChanged.
        /// </summary>
        [Browsable(false), TemplateIgnore(true)]
        public bool InControl
        {
            get { return currentControlState == ControlledState.Controllable; }
        }

        /// <summary>
        /// How much the player may want this target picked: below zero when it can't be picked
        /// (none, dead, or not hostile to the character's faction), else the nearer the higher.
        /// </summary>
        public float GetPlayerTargetPriority(ITargetable target)
        {
            if (target == null || target.GameObject == null || target.IsDead || Faction == null || !Faction.IsHostile(target.GameObject))
                return -1.0f;
            return 1.0f / (1.0f + (target.Position - Position).Length);
        }

        bool canBeMoved;
        [Browsable(false), TemplateIgnore(true)]
        public bool CanBeMoved
        {
            set { canBeMoved = value; }
        }

        bool isBeingPushed;
        [Browsable(false), TemplateIgnore(true)]
        public bool IsBeingPushed
        {
            set
            {
                isBeingPushed = value;
                if (isBeingPushed)
                {
                    RemoveTarget();
                }
            }
        }

        bool isBeingPulled;
        [Browsable(false), TemplateIgnore(true)]
        public bool IsBeingPulled
        {
            set
            {
                isBeingPulled = value;
                if (isBeingPulled)
                {
                    RemoveTarget();
                }
            }
        }

        bool isBeingMoved;
        [Browsable(false), TemplateIgnore(true)]
        public bool IsBeingMoved
        {
            set
            {
                isBeingMoved = value;
                if (isBeingMoved)
                {
                    RemoveTarget();
                }
                
                if (_applicationRole.IsMultiplayerServer)
                {
                    UpdateForceMovementState();
                }
            }
        }

        /// <summary>
        /// Hands the forced-movement flags (pushed, pulled, moved) to the synchronization.
        /// </summary>
        void UpdateForceMovementState()
        {
            SendProperties(
                new KeyValuePair<string, object>("IsBeingPushed", isBeingPushed),
                new KeyValuePair<string, object>("IsBeingPulled", isBeingPulled),
                new KeyValuePair<string, object>("IsBeingMoved", isBeingMoved)
            );
        }

        /// <summary>
        /// Sets each named property of the character that can be set to its value and notifies its
        /// change, so that the synchronization sends it; a name the character has no settable
        /// property for is skipped.
        /// </summary>
        void SendProperties(params KeyValuePair<string, object>[] properties)
        {
            foreach (KeyValuePair<string, object> property in properties)
            {
                System.Reflection.PropertyInfo info = GetType().GetProperty(property.Key);
                if (info != null && info.CanWrite && (property.Value == null || info.PropertyType.IsInstanceOfType(property.Value)))
                {
                    info.SetValue(this, property.Value);
                    OnPropertChanged(property.Key);
                }
            }
        }

        bool isBeingFollowed;
        [Browsable(false), TemplateIgnore(true)]
        public bool IsBeingFollowed
        {
            set { isBeingFollowed = value; }
        }

        bool _isInTheAir;
        [Browsable(false), TemplateIgnore(true)]
        public bool IsInTheAir
        {
            set { _isInTheAir = value; }
        }

        bool hasMoveInput;
        Vector2 moveInput;

        [Browsable(false), TemplateIgnore(true)]
        public Angle HorizontalRotation
        {
            set { facingLocked = false; GameObject.LocalRotation = Quaternion.FromAngleAxis(value, Vector3.Up); }
        }
        bool facingLocked;
        Ixtarex.Sequences.BT_Action_MoveTo followPathMoveTo;
        Ixtarex.Sequences.BT_Action_PathPickNextStep followPathPickNextStep;

        [Browsable(false), TemplateIgnore(true)]
        public Vector2 MoveInput
        {
            get { return moveInput; }
            set
            {
                moveInput = value;
                hasMoveInput = value != Vector2.Zero;
                facingLocked = false;

                if ((moveInputChanged != null) && IsSpawned && multiplayer.IsGameStarted && (!_applicationRole.IsMultiplayerServer || (!_applicationRole.IsServerOrClientMultiplayer)))
                {
                    moveInputChanged(this, EventArgs.Empty);
                }
            }
        }

        public bool HumanPlayerIsMoving
        {
            get { return hasMoveInput; }
        }

        float moveInputChangedTime;
        public bool DisableMultiplayerMorphemeSyncData
        {
            set { disableMultiplayerMorphemeSyncData = value; }
        }

        FogOfWarItemComponent fogOfWarItem;
        public bool IsFollowingPath
        {
            get { return fogOfWarItem.IsScripted; }
            private set { fogOfWarItem.IsScripted = value; }
        }

        BushComponent IFactionVisible.Bush
        {
            get { return _bush; }
            set { _bush = value; }
        }

        GridComponent.Cell IFactionVisible.Cell
        {
            get { return cell; }
            set { cell = value; }
        }

        /// <summary>
        /// Seen by the local player and not hidden by an invisibility.
        /// </summary>
        bool IFactionVisible.IsLocallyVisible()
        {
            return _isSeenByLocalPlayer && !isInvisible && !isSkillInvisible;
        }

        /// <summary>
        /// Seen by the local player or not (IsSeenByLocalPlayer).
        /// </summary>
        bool IFactionVisible.IsVisible
        {
            set { IsSeenByLocalPlayer = value; }
        }

        /// <summary>
        /// The character sees as far as its MOBA vision range.
        /// </summary>
        float IFactionVisible.Range
        {
            get { return mobaVisionRange; }
        }

        readonly ActiveVisibilityProviders activeVisibilityProviders = new ActiveVisibilityProviders();

        ActiveVisibilityProviders IFactionVisible.ActiveVisibilityProviders
        {
            get { return activeVisibilityProviders; }
        }

        #region IRecyclableCharacterComponent
        /// <summary>
        /// A character taken from the pool finishes the initialization of its other recyclable
        /// components.
        /// </summary>
        void IRecyclableCharacterComponent.FinishInitialize()
        {
            foreach (IRecyclableCharacterComponent recyclable in GameObject.Components.OfType<IRecyclableCharacterComponent>())
            {
                if (recyclable != this)
                    recyclable.FinishInitialize();
            }
        }

        /// <summary>
        /// A character returned to the pool forgets its listeners and its aggro, then cleans its
        /// other recyclable components.
        /// </summary>
        void IRecyclableCharacterComponent.Cleanup()
        {
            aggroValues.Clear();
            highestAggroValue = 0f;
            projectilesTargetingThisCharacter.Clear();
            characterAffected = null;
            damageDealt = null;
            healDealt = null;
            shieldPreventDamage = null;
            buffAppliedByCharacterWasAdded = null;
            buffAppliedByCharacterWasRemoved = null;
            unexpectedHarmfulZoneEntered = null;
            revive = null;
            moveInputChanged = null;
            victory = null;
            characterTeleported = null;
            foreach (IRecyclableCharacterComponent recyclable in GameObject.Components.OfType<IRecyclableCharacterComponent>())
            {
                if (recyclable != this)
                    recyclable.Cleanup();
            }
        }
        #endregion

        #region ISelectable
        /// <summary>
        /// A character is picked on its round hit box.
        /// </summary>
        public bool IsNearlyCircular()
        {
            return true;
        }

        public float GetRadius()
        {
            return hitBoxRadius;
        }

        /// <summary>
        /// Allies may always pick a character that allows it; otherwise it must be selectable,
        /// alive and, when the picker must see it, not invisible.
        /// </summary>
        public bool CanBeSelectedBy(CharacterComponent character, bool mustSee)
        {
            if (IsDead)
                return false;
            if (canAlwaysBeSelectedByAllies && character != null && character.Faction == Faction)
                return true;
            if (!canBeSelected)
                return false;
            return !mustSee || (!isInvisible && !isSkillInvisible);
        }
        #endregion

        public float MOBAVisionRange
        {
            set { mobaVisionRange = value; }
        }

        public bool IsSlave
        {
            get { return updateRateRegulator != null && !IsOwner; }
        }
        
        public bool IsOwner
        {
            get {
                if (characterSynchronization != null)
                {
                    return characterSynchronization.IsOwner;
                }

                return false;
            }
        }

        bool disableMultiplayerMorphemeSyncData;
        float mobaVisionRange;
        private string goldDropTemplate;
        private int numberOfGoldDrops;
        
        float mobaLocalPlayerVisibilityDistance;
        
        public bool UseDeathImpulse { set { } }

        public float MassMultiplier { set { } }

        string multipleGoldDropSFX;
        GoldDropSpawner goldDropSpawner;

        [FileName("All", "*.tx")]
        public string GoldDropTemplate
        {
            set { goldDropTemplate = value; }
        }
        public int NumberOfGoldDrops { set { numberOfGoldDrops = value; } }
        public Time MinDelayBetweenGoldDrops { set { } }
        public Time MaxDelayBetweenGoldDrops { set { } }
        public Angle MaxGoldDropRandomAngle { set { } }
        [Sound]
        public string MultipleGoldDropSFX { set { multipleGoldDropSFX = value; } }

        BoneUpdateCondition _serverBoneUpdateCondition;
        public BoneUpdateCondition ServerBoneUpdateCondition
        {
            set { _serverBoneUpdateCondition = value; }
        }

        BoneUpdateCondition _clientBoneUpdateCondition;
        public BoneUpdateCondition ClientBoneUpdateConditionWhenInvisible
        {
            set { _clientBoneUpdateCondition = value; }
        }

        public float MOBALocalPlayerVisiblityDistance
        {
            set { mobaLocalPlayerVisibilityDistance = value; }
        }

        [FileName("All", "*.*")]
        public string CharacterIcon
        {
            set { characterIcon = value; }
        }

        string characterIcon;

        [Browsable(false), TemplateIgnore(true)]
        public LaneComponent Lane
        {
            set { lane = value; }
            get { return lane; }
        }
        public Vector3 ClosestPointOnLaneSegment
        {
            get { return closestPointOnLaneSegment; }
            set { closestPointOnLaneSegment = value; }
        }
        Vector3 closestPointOnLaneSegment;
        public float DistSqAlongLaneSegment
        {
            get { return distSqAlongLaneSegment; }
            set { distSqAlongLaneSegment = value; }
        }
        public int ClosestLaneSegmentIndex
        {
            get { return closestLaneSegmentIndex; }
            set { closestLaneSegmentIndex = value; }
        }
        /// <summary>
        /// Puts the character on the lane at the position given (it leaves its former lane); the
        /// lane computes where along it the character is.
        /// </summary>
        internal void SetLane(LaneComponent newLane, Vector3 position)
        {
            if (lane != null && lane != newLane)
            {
                lane.RemoveCharacter(this);
            }
            lane = newLane;
            Position = position;
            lane.AddCharacter(this);
        }

        public void FindBestLane(bool fillEmptyLane)
        {
            if (lanes != null && lanes.Length > 0)
            {
                System.Random random = new System.Random();
                int closestLaneIndex = -1;
                if (fillEmptyLane)
                {
                    Dictionary<int, int> temporaryCountPerLane = new Dictionary<int, int>(lanes.Length);
                    List<int> emptyLanes = new List<int>(4);
                    if (faction != null)
                    {
                        List<CharacterComponent> ccs = CharacterPoolComponent.CurrentCharacterPoolComponent.FindCharactersInRadius(Position, aggroRange * 3);
                        for (int i = 0; i < ccs.Count; i++)
                        {
                            CharacterComponent character = ccs[i];
                            CharacterDeathComponent deathComponent = character.DeathComponent;
                            if (deathComponent != null && character.IsSpawned)
                            {
                                FactionComponent otherFaction = character.Faction;
                                if (otherFaction != null && otherFaction != faction && faction.IsPlayerFaction == otherFaction.IsPlayerFaction
                                    && (character == deathComponent.DeathAttacker ||
                                    (deathComponent.DeathAttacker != null && deathComponent.DeathAttacker.Attacker == this as ITargetable)))
                                {
                                    int characterLaneIndex = FindBestLaneIndex(character.Position);
                                    if (characterLaneIndex >= 0)
                                    {
                                        int count;
                                        if (temporaryCountPerLane.TryGetValue(characterLaneIndex, out count))
                                            temporaryCountPerLane[characterLaneIndex] = count + 1;
                                        else
                                            temporaryCountPerLane.Add(characterLaneIndex, 1);
                                    }
                                }
                            }
                        }
                    }
                    int fewestChampions = int.MaxValue;
                    for (int i = 0; i < lanes.Length; i++)
                    {
                        int count;
                        if (lanes[i].Faction == faction && temporaryCountPerLane.TryGetValue(i, out count))
                        {
                            if (count < fewestChampions)
                            {
                                fewestChampions = count;
                                emptyLanes.Clear();
                                emptyLanes.Add(i);
                            }
                            else if (count == fewestChampions)
                            {
                                emptyLanes.Add(i);
                            }
                        }
                        else
                        {
                            emptyLanes.Add(i);
                        }
                    }

                    if (emptyLanes.Count > 0)
                    {
                        closestLaneIndex = emptyLanes[random.Next(0, emptyLanes.Count)];
                    }
                    else
                    {
                        closestLaneIndex = random.Next(0, lanes.Length);
                    }
                }
                else
                {
                    closestLaneIndex = FindBestLaneIndex(Position);
                    if (closestLaneIndex < 0)
                    {
                        closestLaneIndex = random.Next(0, lanes.Length);
                    }
                }

                if (_applicationRole.IsMultiplayerServer)
                {
                    LanePropertiesValue laneProperties = new LanePropertiesValue();
                    laneProperties.Lane = lanes[closestLaneIndex];
                    SendProperties(
                        new KeyValuePair<string, object>("Lane", laneProperties.Lane)
                    );
                }
            }
        }

        /// <summary>
        /// The index in lanes of the lane whose object is nearest to the position, -1 when there is
        /// no lane.
        /// </summary>
        int FindBestLaneIndex(Vector3 position)
        {
            int best = -1;
            float bestDistanceSq = float.MaxValue;
            for (int i = 0; i < lanes.Length; i++)
            {
                if (lanes[i] == null)
                    continue;
                float distanceSq = (lanes[i].GameObject.WorldPosition - position).LengthSq;
                if (distanceSq < bestDistanceSq)
                {
                    bestDistanceSq = distanceSq;
                    best = i;
                }
            }
            return best;
        }

        float moveSpeed;

        [TemplateIgnore(true)]
        public float MoveSpeed
        {
            get { return moveSpeed; }
            private set { moveSpeed = value; }
        }

        [Remote(RemoteAttribute.Permission.ServerOnly, RemoteAttribute.Permission.OwnerOnly, true, false)]
        public void BroadcastMoveSpeed(float newSpeed)
        {
            MoveSpeed = newSpeed;
        }

        public float RealSpeed { get; }

        FactionComponent faction;

        // Synchronized: a client's copy takes the server's faction (it travels as its object's network id)
        [Scriptable]
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.MANUAL)]
        public FactionComponent Faction
        {
            get { return faction; }
            private set
            {
                if ((value != null) && (faction != value))
                {
                    faction = value;
                    // The character takes its role once it has its side.
                    RefreshRole();
                    faction.RaiseEvent(FactionComponent.FactionChangedEvent, new FactionChangedEventArgs(this));
                }

                if (characterFactionChanged != null)
                {
                    characterFactionChanged(null, value);
                }

                UpdateHealthBarVisibility();
            }
        }

        /// <summary>
        /// The character takes its role as the player sees it now; a health bar made for it before (on its start) is
        /// made again, with its role and type.
        /// </summary>
        internal void RefreshRole()
        {
            Role = MainCharacterManagerComponent.FindCharacterRole(GameObject);
            healthBars?.UnregisterCharacter(GameObject);
            healthBars?.RegisterCharacter(GameObject);
        }

        /// <summary>
        /// The character's team: its faction's name; null without a faction.
        /// </summary>
        [TemplateIgnore(true), Browsable(false)]
        public string Team
        {
            get { return Faction?.FactionName; }
        }

        /// <summary>
        /// The character's place in its faction (0 for the first); -1 without a faction.
        /// </summary>
        [TemplateIgnore(true), Browsable(false)]
        public int TeamPosition
        {
            get { return Faction?.CharactersInTheFaction.ToList().IndexOf(this) ?? -1; }
        }

        internal void SetFaction(FactionComponent faction)
        {
            if (Faction == faction) return;
            SetFactionWithName(faction != null ? faction.FactionName : null);
        }

        internal void SetFaction(PlayerComponent source, FactionComponent faction)
        {
            if (Faction == faction) return;

            if (characterFactionChanged != null)
            {
                characterFactionChanged(source, faction);
            }
            SetFactionWithName(faction != null ? faction.FactionName : null);
        }

        internal void SetFactionWithName(string faction)
        {
            Faction = Factions.Instance.Faction(faction);
        }

        CharacterFactionChangedDelegate characterFactionChanged;
        public delegate void CharacterFactionChangedDelegate(PlayerComponent source, FactionComponent newFaction);
        public event CharacterFactionChangedDelegate CharacterFactionChangedEvent
        {
            add { characterFactionChanged = (CharacterFactionChangedDelegate)Delegate.Combine(characterFactionChanged, value); }
            remove { characterFactionChanged = (CharacterFactionChangedDelegate)Delegate.Remove(characterFactionChanged, value); }
        }
        float selectionMarkerScale;

        public Vector3 HealthBarPositionOffset
        {
            set { }
        }

        public float SelectionMarkerScale
        {
            set { selectionMarkerScale = value; }
        }

        public string SelectionMarkerAttachmentBone
        {
            set { selectionMarkerAttachmentBone = value; }
        }

        [TemplateIgnore(true)]
        public bool ShowDebug
        {
            set { showDebug = value; }
        }

        string selectionMarkerAttachmentBone;

        bool showDebug;
        ITargetable tauntTarget;

        public ITargetable TauntTarget
        {
            set
            {
                bool clear = value == null;
                if (tauntTarget != null)
                {
                    HealthComponent victimDeath = tauntTarget.Health;
                    if (victimDeath != null)
                    {
                        victimDeath.DeathEvent -= OnTauntTargetDeathEvent;
                    }
                    else
                    {
                        clear = true;
                    }
                }

                tauntTarget = value;

                if (tauntTarget != null)
                {
                    HealthComponent victimDeath = tauntTarget.Health;
                    if (victimDeath != null)
                    {
                        victimDeath.DeathEvent += OnTauntTargetDeathEvent;
                        RemoveTarget();
                    }
                    else
                    {
                        clear = true;
                    }
                }

                if (clear)
                {
                    tauntTarget = null;
                }
            }
        }

        private void OnTauntTargetDeathEvent(object sender, DamageReceivedEventArgs e)
        {
            if (tauntTarget == sender as ITargetable)
            {
                tauntTarget = null;
            }
        }

        ITargetable targetPickedByPlayer;

        public ITargetable TargetPickedByPlayer
        {
            get { return targetPickedByPlayer; }
            set
            {
                if (targetPickedByPlayer != null)
                {
                    HealthComponent deathComponent = targetPickedByPlayer.Health;
                    if (deathComponent != null)
                    {
                        deathComponent.DeathEvent -= OnTargetPickedByPlayerDeathEvent;
                    }
                }
                targetPickedByPlayer = value;
                ChangeTargetPickedByPlayer(value);
            }
        }

        private void OnTargetPickedByPlayerDeathEvent(object sender, DamageReceivedEventArgs e)
        {
            if (targetPickedByPlayer == sender as ITargetable)
            {
                targetPickedByPlayer = null;
                SetTouchControlInput(null, null);
            }
        }

        public void AddGoToMarker(GameObject goToMarker) => 
            currentGoToMarker = goToMarker;

        public void RemoveGoToMarker()
        {
            if (currentGoToMarker != null && GameObject != null)
            {
                currentGoToMarker.Parent = World.Root;
            }
        }

        public void DisplayGoToMarker(bool show)
        {
            if (currentGoToMarker != null)
            {
                if (show)
                {
                    currentGoToMarker.Parent = GameObject;
                    currentGoToMarker.LocalPosition = Vector3.Zero;
                    currentGoToMarker.Enabled = true;
                }
                else
                {
                    if (goToMarkerAnimator != null)
                    {
                        goToMarkerAnimator.Enabled = false;
                        currentGoToMarker.LocalScale = currentGoToMarker.LocalScale * GoToMarkerEffect.EndGoToMarkerScale;
                        goToMarkerDestroyer.ForceDestroyTime(goToMarkerAnimator.CurrentClipLength);
                    }

                    currentGoToMarker = null;
                    goToMarkerAnimator = null;
                    goToMarkerDestroyer = null;
                }
            }
        }

        private void GoToMarkerDestroyedEvent(object sender, EventArgs e)
        {
            currentGoToMarker.Parent = World.Root;
            currentGoToMarker.Destroy();

            if (goToMarkerDestroyer != null)
            {
                goToMarkerDestroyer.DestroyEvent -= GoToMarkerDestroyedEvent;
            }

            currentGoToMarker = null;
            goToMarkerAnimator = null;
            goToMarkerDestroyer = null;
        }

        GameObject currentGoToMarker;
        EmbeddedAnimatorComponent goToMarkerAnimator;
        DestroyAfterTimeComponent goToMarkerDestroyer;

        public GameObject GoToMarker
        {
            set { currentGoToMarker = value; }
        }

        public EmbeddedAnimatorComponent GoToMarkerAnimator
        {
            set { goToMarkerAnimator = value; }
        }

        private DestroyAfterTimeComponent GoToMarkerDestroyCmp
        {
            set
            {
                goToMarkerDestroyer = value;
                goToMarkerDestroyer.DestroyEvent += GoToMarkerDestroyedEvent;

            }
        }

        #region Gameplay state machine
        CharacterStateMachine stateMachine;

        /// <summary>
        /// Puts the character's state machine in its state of type T (a forced movement's state).
        /// </summary>
        internal void SetState<T>() where T : Game.Character.CharacterState
        {
            stateMachine?.ChangeState<T>();
        }

        /// <summary>
        /// Takes the character's state machine back to its default state.
        /// </summary>
        internal void ResetState()
        {
            stateMachine?.Reset();
        }

        /// <summary>
        /// The character no longer goes with its former faction's destruction (a faction's object
        /// is destroyed with everything under it at the fight's end): an object placed under a
        /// faction's object moves to the level's root.
        /// </summary>
        internal void UnregisterForDestroy()
        {
            if (GameObject.Parent != null && GameObject.Parent.GetComponent<FactionComponent>() != null)
            {
                GameObject.Parent = World.Root;
            }
        }

        /// <summary>
        /// Gives a pre-spawned pawn back to the game once its spawn animation is over: it leaves
        /// the animation's state for its default state.
        /// </summary>
        public void ResetPreSpawn()
        {
            ResetState();
        }

        /// <summary>
        /// Set on a character its faction has just revived: its attacks and speed stay off until
        /// cleared.
        /// </summary>
        [Browsable(false), TemplateIgnore(true)]
        public bool DisesAttackAndSpeed { get; set; }

        /// <summary>
        /// The vertical speed of the character while it falls (a launch ends with none).
        /// </summary>
        [Browsable(false), TemplateIgnore(true)]
        public float FallingSpeed { get; set; }

        CharacterMode characterMode;
        /// <summary>
        /// Stunned puts the character's state machine in its stunned state; Normal takes it back to
        /// its default state.
        /// </summary>
        [Browsable(false), TemplateIgnore(true)]
        public CharacterMode CharacterMode
        {
            get { return characterMode; }
            set
            {
                characterMode = value;
                if (stateMachine != null)
                {
                    if (value == CharacterMode.Stunned)
                        stateMachine.ChangeState<Game.Character.StunnedState>();
                    else
                        stateMachine.Reset();
                }
            }
        }

        /// <summary>
        /// Template-set: the identifier of the buff that stuns the character (its StunnedState).
        /// </summary>
        public string StunBuffID { get; set; }

        /// <summary>
        /// Template-set: the identifier of the buff that roots the character (its RootedState).
        /// </summary>
        public string RootBuffID { get; set; }

        [TemplateIgnore(true)]
        internal CharacterStateMachine StateMachine
        {
            get { return stateMachine; }
            private set { stateMachine = value; }
        }

        CharacterStateFlagList stateFlags;

        [TemplateIgnore(true)]
        internal CharacterStateFlagList StateFlags
        {
            get { return stateFlags; }
            private set { stateFlags = value; }
        }
        #endregion

        public GameObject PlayerVisual;

        CharacterInputComponent input;

        public CharacterInputComponent Input
        {
            get { return input; }
            private set { input = value; }
        }

        CharacterSynchronizationComponent characterSynchronization;

        public CharacterSynchronizationComponent CharacterSynchronization
        {
            get { return characterSynchronization; }
            private set { characterSynchronization = value; }
        }

        GameSynchronizationComponent multiplayerSynchronization;

        public GameSynchronizationComponent MultiplayerSynchronization
        {
            get { return multiplayerSynchronization; }
            private set { multiplayerSynchronization = value; }
        }

        StatsComponent stats;
        HealthComponent health;
        BuffComponent buff;
        GearComponent gear;
        ShieldComponent shield;
        AIControllerComponent aiController;
        AITargetingComponent aiTargeting;
        GameplayComponent gameplayCmp;
        SkillManagerComponent skillManager;
        VisualCharacterLoaderComponent visualCharacterLoader;
        GameplayCharacterSFXComponent gameplayCharacterSFX;
        GameplayCharacterVFXComponent gameplayCharacterVFX;
        CharacterHidingFadeComponent characterHidingFade;
        CharacterComboComponent characterCombo;

        internal GridComponent grid;
        GameDatabase gameDatabase;
        MultiplayerComponent multiplayer;
        OffScreenMarkersComponent offScreenMarkers;
        NavMeshComponent navMesh;
        AreaPermissionComponent areaPermission;
        HudHealthBarsComponent healthBars;
        CharacterPoolComponent characterPool;
        LevelParametersComponent levelParameters;
        RandomLootManagerComponent randomLootManager;

        MeterComponent[] meters;
        UpdateRateRegulatorComponent updateRateRegulator;
        IAIConsiderationSecondaryPositionProvider aiConsiderationSecondaryPositionProvider;
        CharacterVfxHandlerComponent characterVFXHandler;
        CharacterForcedMovementComponent characterForcedMovement;
        VisibilityProviderComponent visibilityProvider;

        bool hasPendingRecycleCharacter;
        bool needToReduceOpacity;

        BlackBoardComponent BB;


        public StatsComponent Stats
        {
            get { return stats; }
        }
        public HealthComponent Health
        {
            get { return health; }
        }
        public BuffComponent Buff
        {
            get { return buff; }
        }
        internal GearComponent Gear
        {
            get { return gear; }
        }
        public ShieldComponent Shield
        {
            get { return shield; }
        }
        internal AIControllerComponent AIController
        {
            get { return aiController; }
        }

        /// <summary>
        /// The character wakes up: its AI is no longer neutral, and the formation zone it fights
        /// from becomes its spawn point. The task ends when the character dies.
        /// </summary>
        internal System.Threading.Tasks.Task WakeUp(FormationZoneComponent formation)
        {
            var died = new System.Threading.Tasks.TaskCompletionSource<bool>();
            EventHandler<DamageReceivedEventArgs> onDeath = null;
            onDeath = (sender, e) =>
            {
                Health.DeathEvent -= onDeath;
                died.TrySetResult(true);
            };
            Health.DeathEvent += onDeath;
            if (formation != null)
                spawnPoint = formation.GameObject;
            if (aiController != null)
                aiController.IsNeutral = false;
            return died.Task;
        }

        GameMorphemeAnimatorComponent animator;

        [TemplateIgnore(true), Scriptable]
        public GameMorphemeAnimatorComponent Animator
        {
            get { return animator; }
            private set { animator = value; }
        }

        public MorphemeComponent Morpheme { get { return animator?.Morpheme; } }

        EventHandler<FightOverEventArgs> fightOverEvent;

        /// <summary>
        /// Raised, with this character as sender, when the level's fight is over: relays
        /// FightManagerComponent.FightOverEvent while anyone listens.
        /// </summary>
        internal event EventHandler<FightOverEventArgs> FightOverEvent
        {
            add
            {
                if (fightOverEvent == null && FightManagerComponent.Instance != null)
                    FightManagerComponent.Instance.FightOverEvent += RelayFightOver;
                fightOverEvent += value;
            }
            remove
            {
                fightOverEvent -= value;
                if (fightOverEvent == null && FightManagerComponent.Instance != null)
                    FightManagerComponent.Instance.FightOverEvent -= RelayFightOver;
            }
        }

        void RelayFightOver(object sender, FightOverEventArgs e)
        {
            fightOverEvent?.Invoke(this, e);
        }

        EventHandler<MorphemeEventArgs> morphemeDiscreteEvent;

        /// <summary>
        /// Raised, with this character as sender, for each discrete event of its animator's
        /// Morpheme network: relays MorphemeComponent.OnDiscreteEvent while anyone listens.
        /// </summary>
        public event EventHandler<MorphemeEventArgs> MorphemeDiscreteEvent
        {
            add
            {
                if (morphemeDiscreteEvent == null && animator != null && animator.Morpheme != null)
                    animator.Morpheme.OnDiscreteEvent += RelayMorphemeDiscreteEvent;
                morphemeDiscreteEvent += value;
            }
            remove
            {
                morphemeDiscreteEvent -= value;
                if (morphemeDiscreteEvent == null && animator != null && animator.Morpheme != null)
                    animator.Morpheme.OnDiscreteEvent -= RelayMorphemeDiscreteEvent;
            }
        }

        void RelayMorphemeDiscreteEvent(object sender, MorphemeEventArgs e)
        {
            morphemeDiscreteEvent?.Invoke(this, e);
        }
        public BlackBoardComponent BlackBoard
        {
            get { return BB; }
        }
        internal SkillManagerComponent SkillManager
        {
            get { return skillManager; }
        }
        /// <summary>
        /// The skill the character is applying now; null when none.
        /// </summary>
        public SkillComponent CurrentSkill
        {
            get { return SkillManagerOrFind?.CurrentlyApplyingSkill; }
        }
        public SkillComponent FirstSkill { get { return SkillAt(SkillComponent.SkillHudPositionId.FirstSkill); } }
        public SkillComponent SecondSkill { get { return SkillAt(SkillComponent.SkillHudPositionId.SecondSkill); } }
        public SkillComponent ThirdSkill { get { return SkillAt(SkillComponent.SkillHudPositionId.ThirdSkill); } }
        public SkillComponent FourthSkill { get { return SkillAt(SkillComponent.SkillHudPositionId.FourthSkill); } }
        public SkillComponent FifthSkill { get { return SkillAt(SkillComponent.SkillHudPositionId.FifthSkill); } }
        /// <summary>
        /// The character's active skill at that HUD position; null when none stands there.
        /// </summary>
        public SkillComponent SkillAt(SkillComponent.SkillHudPositionId position)
        {
            return SkillManagerOrFind?.ActiveSkills.FirstOrDefault(skill => skill.SkillHudPosition == position);
        }
        SkillManagerComponent SkillManagerOrFind
        {
            get { return skillManager ?? GameObject.GetComponent<SkillManagerComponent>(); }
        }
        internal VisualCharacterLoaderComponent VisualCharacter
        {
            get { return visualCharacterLoader; }
        }
        internal GameplayCharacterSFXComponent GameplayCharacterSFX
        {
            get { return gameplayCharacterSFX; }
        }
        internal GameplayCharacterVFXComponent GameplayCharacterVFX
        {
            get { return gameplayCharacterVFX; }
        }
        internal CharacterHidingFadeComponent CharacterHidingFade
        {
            get { return characterHidingFade; }
        }
        internal CharacterComboComponent Combo
        {
            get { return characterCombo; }
        }

        TopDownCameraComponent mainCamera;
        MainCharacterManagerComponent mainCharacterManager;
        Game.Util.ApplicationRole _applicationRole;
        public Game.Util.ApplicationRole ApplicationRole
        {
            get { return _applicationRole; }
        }

        internal IWakeUpTransmitter wakeUpTransmitter;

        /// <summary>
        /// The spawner that tells this character when to wake up: its WakeUpEvent wakes it for the
        /// player's character.
        /// </summary>
        internal void SetWakeUpTransmitter(IWakeUpTransmitter transmitter)
        {
            wakeUpTransmitter = transmitter;
            wakeUpTransmitter.WakeUpEvent += WakeUpTransmitted;
        }

        void WakeUpTransmitted(object sender, EventArgs e)
        {
            if (BB != null && mainCharacterManager != null && mainCharacterManager.CharacterFollowed != null)
                BB.Set(BlackBoardComponent.Keys.Player, mainCharacterManager.CharacterFollowed);
            WakeUp(null);
        }

        internal GameObject spawnPoint;
        bool refreshAllProperties;

        internal UpdateRateRegulatorComponent UpdateRateRegulator
        {
            get { return updateRateRegulator; }
        }
        internal IEnumerable<MeterComponent> Meters
        {
            get { return meters; }
        }
        internal IAIConsiderationSecondaryPositionProvider AIConsiderationSecondaryPositionProvider
        {
            get { return aiConsiderationSecondaryPositionProvider; }
        }
        internal CharacterVfxHandlerComponent CharacterVFXHandler
        {
            get { return characterVFXHandler; }
        }
        internal CharacterForcedMovementComponent CharacterForcedMovement
        {
            get { return characterForcedMovement; }
        }
        internal VisibilityProviderComponent VisibilityProvider
        {
            get { return visibilityProvider; }
        }
        internal NavMeshComponent NavMesh
        {
            get { return navMesh; }
        }
        internal AreaPermissionComponent AreaPermission
        {
            get { return areaPermission; }
        }

        GameObject lastDamageInflictor;
        bool damageReceived;
        bool pveCharacter;
        bool disableSkillPooling;
        bool canBeFocusFire;

        public bool DamageReceived
        {
            get { return damageReceived; }
            set { damageReceived = value; }
        }

        public GameObject LastDamageInflictor
        {
            set { lastDamageInflictor = value; }
        }

        /// <summary>
        /// The character whose damage the character last received, or null.
        /// </summary>
        public ITargetable Attacker
        {
            get { return lastDamageInflictor != null ? lastDamageInflictor.GetComponent<CharacterComponent>() : null; }
        }

        void Health_DamageReceivedEvent(object sender, DamageReceivedEventArgs e)
        {
            if (e.Inflictor != null)
            {
                lastDamageInflictor = e.Inflictor;
            }
            RecordDamageInfo(e);
            // The character that inflicted the damage hears that it dealt it.
            CharacterComponent inflictor = e.Inflictor?.GetComponent<CharacterComponent>();
            inflictor?.damageDealt?.Invoke(inflictor, new DamageDealtEventArgs(inflictor, e.Skill, e.SkillDamage, GameObject, e.Amount, e.DamageType, e.Direction, e.SourcePosition, e.IsCriticalHit));
        }

        /// <summary>
        /// The character that healed it hears that it dealt the heal.
        /// </summary>
        void Health_HealReceivedEvent(object sender, HealReceivedEventArgs e)
        {
            CharacterComponent healer = e.Healer?.GetComponent<CharacterComponent>();
            healer?.healDealt?.Invoke(healer, new HealDealtEventArgs(e.Skill, GameObject, e.Amount));
        }

        /// <summary>
        /// The character's health reached zero: the level (its root, where the death listeners
        /// are) hears that it died and who killed it.
        /// </summary>
        void Health_DeathEvent(object sender, DamageReceivedEventArgs e)
        {
            World.Root.RaiseEvent(CharacterDeathEvent, new CharacterDeathEventArgs(this, e.Inflictor ?? lastDamageInflictor));
            // Its animator plays the death (a ragdoll one when the character has its ragdoll), its
            // sound and effect components their death sound and effect.
            animator?.OnDeath(e.KillingBlow, GameObject.GetComponent<RagdollComponent>() != null);
            gameplayCharacterSFX?.OnCharacterDeath(false);
            gameplayCharacterVFX?.OnCharacterDeath(Role);
        }

        [Browsable(false), TemplateIgnore(true)]
        public bool PVECharacter
        {
            set { pveCharacter = value; }
        }
        [Browsable(false), TemplateIgnore(true)]
        public bool DisableSkillPooling
        {
            set { disableSkillPooling = value; }
        }

        [Browsable(false), TemplateIgnore(true)]
        public bool CanBeFocusFire
        {
            set { canBeFocusFire = value; }
        }

        [Browsable(false), TemplateIgnore(true)]
        public bool IsObjective
        {
            set
            {
            }
        }

        public float ObjectiveMarkerLowHealthThreshold
        {
            set { objectiveMarkerLowHealthThreshold = value; }
        }

        float objectiveMarkerLowHealthThreshold;
        private DamageEndureComponent damageEndure;

        [Browsable(false), TemplateIgnore(true)]
        public DamageEndureComponent DamageEndure
        {
            get { return damageEndure; }
            private set { damageEndure = value; }
        }

        TransformComponent transform;

        [Browsable(false), TemplateIgnore(true)]
        public Vector3 Position
        {
            get { return GameObject.WorldPosition; }
            set { GameObject.WorldPosition = value; }
        }

        [Browsable(false), TemplateIgnore(true)]
        public TransformComponent Transform
        {
            get { return transform; }
            private set { transform = value; }
        }

        CharacterDeathComponent DeathComponent;

        public Time DelayBeforeFadeAfterDeath { set { } }

        public Time DelayBeforeDestructionAfterFade { set { } }

        EventHandler<CharacterAffectedEventArgs> characterAffected;

        public event EventHandler<CharacterAffectedEventArgs> CharacterAffectedEvent
        {
            add { characterAffected = (EventHandler<CharacterAffectedEventArgs>)Delegate.Combine(characterAffected, value); }
            remove { characterAffected = (EventHandler<CharacterAffectedEventArgs>)Delegate.Remove(characterAffected, value); }
        }

        EventHandler<DamageDealtEventArgs> damageDealt;
        internal event EventHandler<DamageDealtEventArgs> DamageDealtEvent
        {
            add { damageDealt = (EventHandler<DamageDealtEventArgs>)Delegate.Combine(damageDealt, value); }
            remove { damageDealt = (EventHandler<DamageDealtEventArgs>)Delegate.Remove(damageDealt, value); }
        }
        EventHandler<HealDealtEventArgs> healDealt;
        internal event EventHandler<HealDealtEventArgs> HealDealtEvent
        {
            add { healDealt = (EventHandler<HealDealtEventArgs>)Delegate.Combine(healDealt, value); }
            remove { healDealt = (EventHandler<HealDealtEventArgs>)Delegate.Remove(healDealt, value); }
        }
        EventHandler<float> shieldPreventDamage;
        internal event EventHandler<float> ShieldPreventDamageEvent
        {
            add { shieldPreventDamage = (EventHandler<float>)Delegate.Combine(shieldPreventDamage, value); }
            remove { shieldPreventDamage = (EventHandler<float>)Delegate.Remove(shieldPreventDamage, value); }
        }
        public delegate void BuffAppliedByCharacterDelegate(CharacterComponent character, BuffData buff);
        BuffAppliedByCharacterDelegate buffAppliedByCharacterWasAdded;
        internal event BuffAppliedByCharacterDelegate BuffAppliedByCharacterWasAddedEvent
        {
            add { buffAppliedByCharacterWasAdded = (BuffAppliedByCharacterDelegate)Delegate.Combine(buffAppliedByCharacterWasAdded, value); }
            remove { buffAppliedByCharacterWasAdded = (BuffAppliedByCharacterDelegate)Delegate.Remove(buffAppliedByCharacterWasAdded, value); }
        }
        BuffAppliedByCharacterDelegate buffAppliedByCharacterWasRemoved;
        internal event BuffAppliedByCharacterDelegate BuffAppliedByCharacterWasRemovedEvent
        {
            add { buffAppliedByCharacterWasRemoved = (BuffAppliedByCharacterDelegate)Delegate.Combine(buffAppliedByCharacterWasRemoved, value); }
            remove { buffAppliedByCharacterWasRemoved = (BuffAppliedByCharacterDelegate)Delegate.Remove(buffAppliedByCharacterWasRemoved, value); }
        }
        EventHandler<EventArgs> unexpectedHarmfulZoneEntered;
        public event EventHandler<EventArgs> UnexpectedHarmfulZoneEnteredEvent
        {
            add { unexpectedHarmfulZoneEntered = (EventHandler<EventArgs>)Delegate.Combine(unexpectedHarmfulZoneEntered, value); }
            remove { unexpectedHarmfulZoneEntered = (EventHandler<EventArgs>)Delegate.Remove(unexpectedHarmfulZoneEntered, value); }
        }

        /// <summary>
        /// Raised when the character reaches a hero base (the sender a FallingBaseReachedEvent
        /// naming it).
        /// </summary>
        public event EventHandler OnHeroBaseReached;

        EventHandler revive;
        public event EventHandler ReviveEvent
        {
            add { revive = (EventHandler)Delegate.Combine(revive, value); }
            remove { revive = (EventHandler)Delegate.Remove(revive, value); }
        }

        EventHandler moveInputChanged;
        public event EventHandler MoveInputChangedEvent
        {
            add { moveInputChanged = (EventHandler)Delegate.Combine(moveInputChanged, value); }
            remove { moveInputChanged = (EventHandler)Delegate.Remove(moveInputChanged, value); }
        }

        EventHandler victory;
        public event EventHandler VictoryEvent
        {
            add { victory = (EventHandler)Delegate.Combine(victory, value); }
            remove { victory = (EventHandler)Delegate.Remove(victory, value); }
        }

        EventHandler characterTeleported;
        public event EventHandler CharacterTeleportedEvent
        {
            add { characterTeleported = (EventHandler)Delegate.Combine(characterTeleported, value); }
            remove { characterTeleported = (EventHandler)Delegate.Remove(characterTeleported, value); }
        }

        bool useProjectileHitPosition;
        [TemplateIgnore(true)]
        public bool UseProjectileHitPosition
        {
            set { useProjectileHitPosition = value; }
        }

        EventHandler preUpdateInputs;
        public event EventHandler PreUpdateInputsEvent
        {
            add { preUpdateInputs = (EventHandler)Delegate.Combine(preUpdateInputs, value); }
            remove { preUpdateInputs = (EventHandler)Delegate.Remove(preUpdateInputs, value); }
        }

        #region Specific Remote Functions
        [Remote(RemoteAttribute.Permission.ServerAndOwner, RemoteAttribute.Permission.ServerAndOwner, true, false)]
        public void PlayerStatusChanged()
        {
            if (SkillManager != null)
            {
                SkillManager.PlayerStatusChanged(Stats.ZeroBasedLevel, Stats.EquippedGear);
            }
        }
        #endregion

        /// <summary>
        /// Makes the pet of the character's PetObject template beside it, under the level's root,
        /// and makes the character its owner. No pet when the template is not among the data files.
        /// </summary>
        void SpawnPet()
        {
            string file = GameApplication.FindDataFile(petObject);
            if (file == null)
                return;
            GameObject petGameObject;
            using (var stream = System.IO.File.OpenRead(file))
                petGameObject = World.Instantiate(World.ReadTemplate(stream, file), World.Root);
            petGameObject.WorldPosition = Position;
            pet = petGameObject.GetComponent<PetComponent>();
            pet?.SetOwner(this);
        }

        [Remote(RemoteAttribute.Permission.ServerOnly, RemoteAttribute.Permission.OwnerOnly, true, false)]
        public void DestroyPet()
        {
            DestroyPetLocal();
        }

        void DestroyPetLocal()
        {
            if (pet != null)
            {
                pet.GameObject.Destroy();
                pet = null;
            }
        }

        /// <summary>
        /// Turns the character to face the object, on the ground plane.
        /// </summary>
        void LookAt(GameObject target)
        {
            Vector3 direction = target.WorldPosition - Position;
            direction.Y = 0f;
            if (direction.LengthSq > 0f)
            {
                GameObject.WorldRotation = Quaternion.LookAt(direction);
            }
        }

        void CurrentlyApplyingSkillChanged(SkillComponent previous, SkillComponent current)
        {
            if (multiplayerTouchControlEnabled)
            {
                if (current != null)
                {
                    current.Start();
                    stackedTouchPosition = null;
                    stackedTouchTarget = null;
                }
                else
                {
                    MultiplayerTouchPositionInput = null;
                    MultiplayerTouchTargetInput = null;
                }
            }
        }

        ITargetable closestTarget = null;
        private bool shouldStop;
        private string writtenClassName;
        private ITargetable target;
        private ITargetable targetPickedLastFrame;

        string additionalSkillsMask;

        /// <summary>
        /// The additional skill set the character's skills are switched to (null: none).
        /// </summary>
        public string AdditionalSkillsMask
        {
            get { return additionalSkillsMask; }
        }

        void SetAdditionalSkillsMask(string mask)
        {
            additionalSkillsMask = mask;
        }

        void AdditionalSkillSetChangedEvent(object sender, EventArgs e)
        {
            SetAdditionalSkillsMask(skillManager.AdditionalSkillSet);
        }

        MainCharacterControlsComponent mainCharacterControls;

        /// <summary>
        /// The character finds the components it works with: its own on its object, the
        /// level-wide ones anywhere under the world's root.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            stats = GameObject.GetComponent<StatsComponent>();
            health = GameObject.GetComponent<HealthComponent>();
            buff = GameObject.GetComponent<BuffComponent>();
            gear = GameObject.GetComponent<GearComponent>();
            shield = GameObject.GetComponent<ShieldComponent>();
            aiController = GameObject.GetComponent<AIControllerComponent>();
            aiTargeting = GameObject.GetComponent<AITargetingComponent>();
            skillManager = GameObject.GetComponent<SkillManagerComponent>();
            autoAttackSkill = GameObject.GetComponent<AutoAttackSkillComponent>(true);
            input = GameObject.GetComponent<CharacterInputComponent>();
            characterSynchronization = GameObject.GetComponent<CharacterSynchronizationComponent>();
            visualCharacterLoader = GameObject.GetComponent<VisualCharacterLoaderComponent>();
            gameplayCharacterSFX = GameObject.GetComponent<GameplayCharacterSFXComponent>();
            gameplayCharacterVFX = GameObject.GetComponent<GameplayCharacterVFXComponent>();
            characterHidingFade = GameObject.GetComponent<CharacterHidingFadeComponent>();
            characterCombo = GameObject.GetComponent<CharacterComboComponent>();
            navMesh = GameObject.GetComponent<NavMeshComponent>();
            areaPermission = GameObject.GetComponent<AreaPermissionComponent>();
            meters = GameObject.GetComponents<MeterComponent>().ToArray();
            updateRateRegulator = GameObject.GetComponent<UpdateRateRegulatorComponent>();
            characterVFXHandler = GameObject.GetComponent<CharacterVfxHandlerComponent>();
            characterForcedMovement = GameObject.GetComponent<CharacterForcedMovementComponent>();
            visibilityProvider = GameObject.GetComponent<VisibilityProviderComponent>();
            fogOfWarItem = GameObject.GetComponent<FogOfWarItemComponent>();
            animator = GameObject.GetComponent<GameMorphemeAnimatorComponent>(true);
            damageEndure = GameObject.GetComponent<DamageEndureComponent>();
            transform = GameObject.GetComponent<TransformComponent>();
            DeathComponent = GameObject.GetComponent<CharacterDeathComponent>();
            BB = GameObject.GetComponent<BlackBoardComponent>();
            HasAI = aiController != null;

            _applicationRole = new Game.Util.ApplicationRole(World);
            gameplayCmp = World.Root.GetComponent<GameplayComponent>(true);
            multiplayer = World.Root.GetComponent<MultiplayerComponent>(true);
            offScreenMarkers = World.Root.GetComponent<OffScreenMarkersComponent>(true);
            healthBars = World.Root.GetComponent<HudHealthBarsComponent>(true);
            characterPool = World.Root.GetComponent<CharacterPoolComponent>(true);
            levelParameters = World.Root.GetComponent<LevelParametersComponent>(true);
            randomLootManager = World.Root.GetComponent<RandomLootManagerComponent>(true);
            grid = World.Root.GetComponent<GridComponent>(true);
            mainCamera = World.Root.GetComponent<TopDownCameraComponent>(true);
            mainCharacterManager = World.Root.GetComponent<MainCharacterManagerComponent>(true);
            mainCharacterControls = World.Root.GetComponent<MainCharacterControlsComponent>(true);
        }

        public override void OnStart()
        {
            // The character's states, its default state first (CharacterStateMachine's list).
            StateMachine = new CharacterStateMachine(new List<Game.Character.CharacterState>
            {
                new Game.Character.CharacterState { Name = nameof(CharacterMode.Normal), GameObject = GameObject },
                new Game.Character.StunnedState(StunBuffID, GameObject.GetComponent<BuffComponent>()) { Name = nameof(CharacterStates.Stunned), GameObject = GameObject },
            });
            // The states kept as flags beside the current one (CharacterStateFlagList's list).
            StateFlags = new CharacterStateFlagList(new List<Game.Character.CharacterState>
            {
                new Game.Character.RootedState(RootBuffID, GameObject.GetComponent<BuffComponent>()) { Name = nameof(CharacterStates.Rooted), GameObject = GameObject },
            });
            if (health != null)
            {
                health.DamageReceivedEvent += Health_DamageReceivedEvent;
                health.DeathEvent += Health_DeathEvent;
                health.HealReceivedEvent += Health_HealReceivedEvent;
            }
            if (skillManager != null)
                skillManager.AdditionalSkillSetChangedEvent += AdditionalSkillSetChangedEvent;
            RaiseEvent(CharacterComponent.CharacterSpawnedEvent, new CharacterSpawnedEventArgs(this));
            // A client's character is told again once the match's first synchronization frame has brought its state.
            if (_applicationRole.IsClientMultiplayer && multiplayer != null)
                multiplayer.OnMultiplayerFirstFrameProcessed += Multiplayer_OnMultiplayerFirstFrameProcessed;
            // The server, or the offline game, makes the character's pet (clients never spawn).
            if (!_applicationRole.IsClientMultiplayer)
                SpawnPet();
        }

        private bool NeedToProcessTouchInput = false;

        void Multiplayer_OnMultiplayerServerStartReconnection(object sender, EventArgs e)
        {
            multiplayer.CreatePlayerCharacter(this.GameObject);
            multiplayer.OnMultiplayerServerStartReconnection -= Multiplayer_OnMultiplayerServerStartReconnection;
        }

        private void Multiplayer_OnMultiplayerFirstFrameProcessed(object sender, EventArgs e)
        {
            RaiseEvent(CharacterComponent.CharacterSpawnedEvent, new CharacterSpawnedEventArgs(this));
            multiplayer.OnMultiplayerFirstFrameProcessed -= Multiplayer_OnMultiplayerFirstFrameProcessed;

            if (FogOfWarComponent.IsFogOfWarEnabled)
            {
                BroadcastCharacterSpawnedEvent();
            }

            multiplayer.InitialSynchronizationRequested += Multiplayer_InitialSynchronizationRequested;
            characterCombo?.EnableCharacterCombo();
        }

        /// <summary>
        /// Raises the character's spawned event on the clients too.
        /// </summary>
        [Remote(RemoteAttribute.Permission.ServerOnly, RemoteAttribute.Permission.OwnerOnly, true, false)]
        public void BroadcastCharacterSpawnedEvent()
        {
            RaiseEvent(CharacterComponent.CharacterSpawnedEvent, new CharacterSpawnedEventArgs(this));
        }

        void SendResumeFollowPath(Vector3 currentPosition, LaneComponent lane, RemoteSource source)
        {
            if (multiplayer != null && _applicationRole.IsMultiplayerServer)
            {
                multiplayer.SetFilteredRemote(RemoteAttribute.Permission.OwnerOnly, source);
                ResumeFollowPath(currentPosition, lane);
            }
        }

        [Remote(RemoteAttribute.Permission.ServerOnly, RemoteAttribute.Permission.OwnerOnly, true, false)]
        public void ResumeFollowPath(Vector3 currentPosition, LaneComponent lane)
        {
            FogOfWarItemComponent fogOfWarItemComponent = GameObject.GetComponent<FogOfWarItemComponent>();
            if (fogOfWarItemComponent != null)
            {
                if (lane != null)
                {
                    SetLane(lane, currentPosition);
                }

                fogOfWarItemComponent.RecomputeMotionCascading();
            }
        }

        /// <summary>
        /// A character leaving the world (destroyed or taken off it) tells its unspawn, as OnStart tells its spawn.
        /// </summary>
        public override void OnStop()
        {
            BroadcastCharacterUnspawnedEvent();
        }

        public override void OnPostStart()
        {
            if (IsMobaBuilding)
            {
                CharacterComponent charComp = CharacterPoolComponent.CurrentCharacterPoolComponent.FindFirstOtherFactionCharacterInRange(Position, 1000f, Faction);
                if (charComp != null)
                {
                    LookAt(charComp.GameObject);
                }
            }

            if (multiplayer != null)
            {
                CharacterSynchronization.CharacterState = CharacterSynchronizationComponent.SyncState.OnFirstFrame;
            }

            SetFaction(Factions.Instance.Faction(_spawnInfo?.Faction));
            healthBars?.RegisterCharacter(GameObject);
        }
        
        void Multiplayer_InitialSynchronizationRequested(MultiplayerComponent.InitialSynchronizationType syncType, RemoteSource source)
        {
            if (syncType == MultiplayerComponent.InitialSynchronizationType.All)
            {
                refreshAllProperties = true;
            }
        }

        public void SetInitialSynchronizationProperty(InitialPropertiesValue info)
        {
            SendProperties(
                new KeyValuePair<string, object>("BuffsInitialState", info),
                new KeyValuePair<string, object>("MaxHealth", Health.Max),
                new KeyValuePair<string, object>("MoveSpeed", MoveSpeed),
                new KeyValuePair<string, object>("Invulnerable", IsInvulnerable)
            );

            if (info.TriggerDeath == true)
            {
                refreshAllProperties = true;
            }
        }

        [Remote(RemoteAttribute.Permission.ServerOnly, RemoteAttribute.Permission.OwnerOnly, true, false)]
        public void StopFollowPath(Vector3 finalPosition)
        {
            if (followPathMoveTo != null)
            {
                followPathMoveTo = null;
                followPathPickNextStep = null;
            }
            // The way of a goto ends too.
            if (HumanInput is GoToAction)
            {
                SetHumanInput(null);
            }
        }

        void UpdateFollowPath()
        {
            if (followPathMoveTo != null)
            {
                if (followPathMoveTo.CanUpdate())
                {
                    followPathMoveTo.Update(null);
                }
                else
                {
                    followPathMoveTo = null;
                    MoveInput = Vector2.Zero;
                }
            }
        }

        static bool killPlayerAfterBuff;
        static bool alliesUseExtraCooldown;
        static bool useMOBAMoveSpeed;
        static bool displayMobaVisionRange;
        static bool displayMobaServerPosition;

        [Ixtarex.Engine.UI.Diagnostics.Debug("Gameplay")]
        public static bool KillPlayerAfterBuff
        {
            get { return killPlayerAfterBuff; }
            set { killPlayerAfterBuff = value; }
        }

        [Ixtarex.Engine.UI.Diagnostics.Debug("Gameplay")]
        public static bool AlliesUseExtraCooldown
        {
            set { alliesUseExtraCooldown = value; }
        }

        [Ixtarex.Engine.UI.Diagnostics.Debug("Gameplay")]
        public static bool UseMOBAMoveSpeed
        {
            set { useMOBAMoveSpeed = value; }
        }

        [Ixtarex.Engine.UI.Diagnostics.Debug("Multiplayer")]
        public static bool DisplayMobaVisionRange
        {
            set { displayMobaVisionRange = value; }
        }

        [Ixtarex.Engine.UI.Diagnostics.Debug("Multiplayer")]
        public static bool DisplayMobaServerPosition
        {
            set { displayMobaServerPosition = value; }
        }

        bool multiplayerTouchControlEnabled;

        bool isMultiplayerDeathReviveNeeded;
        int multiplayerDeathUpdateCount;
        HashSet<ZoneComponent> harmfulZonesEntered = new HashSet<ZoneComponent>();
        bool shouldCallDelayedRevive;
        bool hasCuller;
        Vector2 inputMove;

        public void UpdateInputs(Time dt)
        {
            NeedToProcessTouchInput = false;
            if (preUpdateInputs != null)
            {
                preUpdateInputs(this, EventArgs.Empty);
            }
            if (input != null && input.Move.Value != inputMove)
            {
                // The character input's Move (keys, stick) is the character's move input.
                inputMove = input.Move.Value;
                MoveInput = inputMove;
            }
            if (IsMobaBuilding && Health != null)
            {
                if (Health.Amount <= 0)
                {
                    GameObject.Destroy();
                }
            }

            if (KillPlayerAfterBuff)
            {
                if (Buff.Buffs.Keys.Where(bd => bd.Id == "Invincibility").Count() == 0)
                {
                    KillPlayerAfterBuff = false;

                    BroadcastCheatKillPlayer();
                }
            }

            UpdateMobaDebugDisplay();
            UpdateFollowPath();
        }

        [Remote(RemoteAttribute.Permission.OwnerOnly, RemoteAttribute.Permission.ServerOnly, true, false)]
        public void BroadcastCheatKillPlayer()
        {
            Health.Kill(true);
        }

        [Remote(RemoteAttribute.Permission.OwnerOnly, RemoteAttribute.Permission.ServerOnly, true, false)]
        public void BroadcastAddBuffOnPlayer(string buffName)
        {
            if (Buff.Buffs.Keys.Any(bd => bd.Id == buffName))
            {
                Buff.BroadcastRemoveBuffToInstance(buffName);
            }

            BuffData buffData = GameApplication.Instance.GameDefinition.GetComponent<GameDatabase>(true)?.Buffs.Find(bd => bd.Id == buffName);

            Buff.BroadcastAddBuffToInstance(buffName, buffData.DefaultDuration, GameObject);
        }

        /// <summary>
        /// Draws the MOBA vision range and, on the server, the character's position when those
        /// diagnostics are on.
        /// </summary>
        void UpdateMobaDebugDisplay()
        {
            if (displayMobaVisionRange)
            {
                DrawDebug.DrawCircle(Position, mobaVisionRange, Color.White);
            }
            if (displayMobaServerPosition && _applicationRole.IsMultiplayerServer)
            {
                DrawDebug.DrawPoint(Position, Color.White);
            }
        }

        /// <summary>
        /// Finishes the setup of the character's Morpheme culler once the character is spawned;
        /// a character without one has nothing to check.
        /// </summary>
        void CheckCuller()
        {
            MorphemeCullerComponent culler = GameObject.GetComponent<MorphemeCullerComponent>();
            if (culler == null)
            {
                hasCuller = false;
            }
            else if (IsSpawned)
            {
                culler.FinishInitialize();
                hasCuller = false;
            }
        }

        public override void OnUpdate()
        {
            if (hasCuller)
            {
                CheckCuller();
            }

            UpdateInputs(World.DeltaTime);
            // A MOBA building at no health has destroyed itself in its inputs' update.
            if (Destroyed)
                return;
            UpdateMovement(World.DeltaTime);

            float dt = World.DeltaTime;
            stateFlags?.Update(dt);
            if (dt > 0f)
                velocity = (Position - lastFramePosition) * (1f / dt);
            lastFramePosition = Position;
        }

        Vector3 lastFramePosition;
        Vector3 velocity;

        /// <summary>
        /// The points still ahead on the way of the character's goto (HumanInput's GoToAction), the
        /// last one its position; null while it walks to none.
        /// </summary>
        List<Vector3> goToPath;

        CharacterSteeringState steeringState;
        CharacterSpeedControl speedControl;

        /// <summary>
        /// How an AI steers the character's walk (its spread-out action).
        /// </summary>
        public CharacterSteeringState SteeringState
        {
            get { return steeringState ?? (steeringState = new CharacterSteeringState()); }
        }

        /// <summary>
        /// The pushes the characters overlapping this one give it.
        /// </summary>
        public CharacterSpeedControl SpeedControl
        {
            get { return speedControl ?? (speedControl = new CharacterSpeedControl(this)); }
        }

        /// <summary>
        /// The character walks along its move input at the MoveSpeed of its combat stats while its
        /// states let it move (its animator follows the movement); on a goto its move input turns
        /// to the next point of the way until the last is reached. While an AI steers it (its
        /// steering's forward scale is above zero) it walks along its facing at the steering's
        /// real speed times that scale instead. It stays on the nav mesh: a step off it ends at the
        /// mesh's nearest place.
        /// </summary>
        void UpdateMovement(Time dt)
        {
            Stats combat = stats != null && stats.CalculatedStats != null ? stats.CalculatedStats[(int)CalculatedStatLevel.Combat] : null;
            float speed = combat != null ? combat.MoveSpeed : 0f;
            // The character's MoveSpeed (its followers walk at it) follows the combat stat.
            if (speed != MoveSpeed)
                BroadcastMoveSpeed(speed);
            Vector3 from = Position;
            Vector3 toPoint = Vector3.Zero;
            if (goToPath != null)
            {
                toPoint = new Vector3(goToPath[0].X - from.X, 0f, goToPath[0].Z - from.Z);
                Vector2 toward = toPoint.Length > 0f ? new Vector2(toPoint.X, toPoint.Z).Normalized : Vector2.Zero;
                if (toward != moveInput)
                    MoveInput = toward;
            }
            bool steered = steeringState != null && steeringState.fwdScale > 0f;
            if ((!hasMoveInput && goToPath == null && !steered) || !CanMove)
                return;

            // The buffs' share is in the combat stats; no skill changes the speed here.
            animator?.UpdateMovement(moveInput, speed, 1f, 1f);
            Vector3 to = from + new Vector3(moveInput.X, 0f, moveInput.Y) * (speed * dt.Seconds);
            if (steered)
                to = from + GameObject.WorldRotation * Vector3.Front * (steeringState.realSpeed * steeringState.fwdScale * dt.Seconds);
            if (goToPath != null && toPoint.Length <= speed * dt.Seconds)
            {
                to = new Vector3(goToPath[0].X, from.Y, goToPath[0].Z);
                goToPath.RemoveAt(0);
                if (goToPath.Count == 0)
                {
                    goToPath = null;
                    MoveInput = Vector2.Zero;
                }
            }
            NavMeshComponent walkedNavMesh = navMesh ?? NavMeshComponent.GlobalNavMesh;
            if (walkedNavMesh != null)
                to = NavMeshComponent.ProjectPointOnNavMesh(walkedNavMesh, to);
            Position = to;
            if (!facingLocked && (to - from).Length > 0f)
                GameObject.WorldRotation = Quaternion.LookAt(new Vector3(to.X - from.X, 0f, to.Z - from.Z).Normalized);
        }

        /// <summary>
        /// How fast and where the character moved over the last frame (units per second).
        /// </summary>
        public Vector3 Velocity
        {
            get { return velocity; }
        }

        /// <summary>
        /// The character's size against its template's (its object's scale); followers keep their
        /// distances in proportion to it.
        /// </summary>
        public float ScaleFactor
        {
            get { return GameObject.LocalScale.X; }
        }

        HashSet<GameObject> teleportationTransit = new HashSet<GameObject>();

        /// <summary>
        /// Objects that go along with the character when it teleports (its followers).
        /// </summary>
        internal IEnumerable<GameObject> TeleportationTransit
        {
            get { return teleportationTransit; }
        }

        /// <summary>
        /// Adds (add true) or removes an object going along with the character when it teleports.
        /// </summary>
        public void AddToTeleportationTransit(GameObject follower, bool add)
        {
            if (add)
                teleportationTransit.Add(follower);
            else
                teleportationTransit.Remove(follower);
        }

        static bool showPosition;
        static bool showHealth;
        static bool showXP;

        [Ixtarex.Engine.UI.Diagnostics.Debug("Debug")]
        public static bool ShowPosition
        {
            get { return showPosition; }
            set { showPosition = value; }
        }

        [Ixtarex.Engine.UI.Diagnostics.Debug("Debug")]
        public static bool ShowHealth
        {
            get { return showHealth; }
            set { showHealth = value; }
        }

        [Ixtarex.Engine.UI.Diagnostics.Debug("Debug")]
        public static bool ShowXP
        {
            get { return showXP; }
            set { showXP = value; }
        }

        /// <summary>
        /// Both the state machine's current state and the active state flags must allow the skill.
        /// </summary>
        public bool CanUseSkill(SkillComponent skill)
        {
            return (stateMachine == null || stateMachine.CanUseSkill(skill)) && (stateFlags == null || stateFlags.CanUseSkill(skill));
        }

        /// <summary>
        /// The objects the character's visibility provider sees for its faction (none without a
        /// provider).
        /// </summary>
        internal IEnumerable<IFactionVisible> VisibleCharacterFactions
        {
            get
            {
                return visibilityProvider != null
                    ? visibilityProvider.NearbyCharacters(faction).Cast<IFactionVisible>()
                    : Enumerable.Empty<IFactionVisible>();
            }
        }

        public bool CanMove { get { return (stateMachine == null || stateMachine.CanMove) && (stateFlags == null || stateFlags.CanMove); } }
        public bool CanRotate { get { return (stateMachine == null || stateMachine.CanRotate) && (stateFlags == null || stateFlags.CanRotate); } }
        public bool CanUsePlayerMoveInput { get { return (stateMachine == null || stateMachine.CanUsePlayerMoveInput) && (stateFlags == null || stateFlags.CanUsePlayerMoveInput); } }
        public bool CanOverridePosition { get; }
        public bool CanSlideToDestination { get; }
        public bool CanUseAutoAttack { get { return (stateMachine == null || stateMachine.CanUseAutoAttack) && (stateFlags == null || stateFlags.CanUseAutoAttack); } }
        public bool CanExitAOE { get; }
        bool controlsOverridden;
        [Browsable(false), TemplateIgnore(true)]
        public bool ControlsOverridden
        {
            set { controlsOverridden = value; }
        }

        GameObject projectileHitBone;

        /// <summary>
        /// Set by skills: the player asks to move forward / the client may turn the character.
        /// </summary>
        public bool forwardRequested;

        /// <summary>
        /// The indices of the grid cell the character stands in (its Cell); -1 until the grid
        /// places it.
        /// </summary>
        [Browsable(false), TemplateIgnore(true)]
        public int GridX { get { return cell != null ? cell.X : -1; } }
        [Browsable(false), TemplateIgnore(true)]
        public int GridY { get { return cell != null ? cell.Y : -1; } }

        /// <summary>
        /// Called by the grid when the character moves to another cell (cell x, y of the grid).
        /// </summary>
        internal void ChangeCell(int x, int y, GridComponent.Cell oldCell, GridComponent.Cell newCell)
        {
            Cell = newCell;
        }

        void IFactionVisible.ChangeCell(int x, int y, GridComponent.Cell oldCell, GridComponent.Cell newCell)
        {
            ChangeCell(x, y, oldCell, newCell);
        }

        /// <summary>
        /// Towers the grid found near the character, nearest live ally in tower range, nearest
        /// active bush and the bush it was last in: all kept by the grid.
        /// </summary>
        internal List<TowerComponent> NearbyTowers { get; } = new List<TowerComponent>();
        [Browsable(false), TemplateIgnore(true)]
        public CharacterComponent NearestAlly { get; set; }
        [Browsable(false), TemplateIgnore(true)]
        internal BushComponent NearestBushAlly { get; set; }
        [Browsable(false), TemplateIgnore(true)]
        internal BushComponent OldBush { get; set; }

        float maxTowerDetectionRange;
        public float MaxTowerDetectionRange
        {
            get { return maxTowerDetectionRange; }
            set { maxTowerDetectionRange = value; }
        }
        public float MaxTowerDetectionRangeSq
        {
            get { return maxTowerDetectionRange * maxTowerDetectionRange; }
        }

        /// <summary>
        /// The save point a retreating character heads to: the tower character of the nearest
        /// live tower whose tower character is of the character's faction; null when it has none.
        /// </summary>
        public CharacterComponent GetCloserSavePoint()
        {
            return World.Root.GetComponentsInChildren<TowerComponent>()
                .Where(tower => !tower.IsDead && tower.TowerCharacter.Faction == Faction)
                .OrderBy(tower => tower.DistanceToSq(Position))
                .Select(tower => tower.TowerCharacter)
                .FirstOrDefault();
        }

        public CharacterDesignation CharDesignation
        {
            get { return IsChampion ? CharacterDesignation.Champion : CharacterDesignation.None; }
        }
        /// <summary>
        /// At least that many seconds have passed since the character's time snapshot, taken at
        /// its first check (a boss: when it first has a target).
        /// </summary>
        public bool CheckTimeElapsedSnapshotTime(float seconds)
        {
            if (timeSnapshot == null)
                timeSnapshot = World.TotalTime;
            return World.TotalTime - timeSnapshot.Value >= seconds;
        }
        float? timeSnapshot;

        /// <summary>
        /// Tower for a MOBA building (a tower's character), else None.
        /// </summary>
        public TowerTypeDesignation TowerDesignation
        {
            get { return (CharacterType & CharacterType.MobaBuilding) != 0 ? TowerTypeDesignation.Tower : TowerTypeDesignation.None; }
        }
        /// <summary>
        /// Set by the behaviour tree to stop the character's auto attack.
        /// </summary>
        public bool experiment_StopAutoAttack;

        [Flags]
        public enum PlayerFlags
        {
            None = 0,
            PlayerSkillCasting = 1,
        }

        /// <summary>
        /// PlayerSkillCasting while a player character applies a skill.
        /// </summary>
        public PlayerFlags playerFlags
        {
            get { return IsPlayer && SkillManager != null && SkillManager.CurrentlyApplyingSkill != null ? PlayerFlags.PlayerSkillCasting : PlayerFlags.None; }
        }

        /// <summary>
        /// True for the character the local player controls (the one the main character manager follows).
        /// </summary>
        public bool IsMainPlayer
        {
            get { return mainCharacterManager != null && mainCharacterManager.CharacterFollowed == this; }
        }

        /// <summary>
        /// The player's main character when this one is one of its slaves, else null.
        /// </summary>
        public CharacterComponent getProtoCollabOwningPlayer()
        {
            if (mainCharacterManager == null || mainCharacterManager.CharacterFollowed == this)
                return null;
            foreach (MainCharacterSlaveComponent slave in mainCharacterManager.Slaves)
                if (slave.Character == this)
                    return mainCharacterManager.CharacterFollowed;
            return null;
        }
        public bool tryChangeDirectionOnClient;

        /// <summary>
        /// Cone marker orientation from the aim input, set by the skill targeting.
        /// </summary>
        [Browsable(false), TemplateIgnore(true)]
        public float ConesFloatingConeOrientationFloat { get; set; }

        /// <summary>
        /// Path of the torso bone under the character; chest markers sit on it.
        /// </summary>
        public string TorsoBoneName { get; set; }

        /// <summary>
        /// Angle about its X axis that a drone following this character adds to its look while
        /// the look is locked (its aim when shooting); set by the character's template.
        /// </summary>
        public float ShootRotationOffset { get; set; }

        /// <summary>
        /// The AI holds its ground while it fights instead of moving (set by the character's
        /// template).
        /// </summary>
        public bool StandAndFight { get; set; }

        public GameObject TorsoBone
        {
            get { return string.IsNullOrEmpty(TorsoBoneName) ? null : GameObject.Find(TorsoBoneName); }
        }

        /// <summary>
        /// A state change during a skill's recovery ends the recovery.
        /// </summary>
        internal void OnRecoveryCharacterStateChanged(Character.CharacterState oldState, Character.CharacterState newState)
        {
            StateMachine.SetRecovering(false);
            StateMachine.CurrentStateChanged -= OnRecoveryCharacterStateChanged;
        }

        /// <summary>
        /// True when the character's current state, or one of its active state flags, carries that
        /// movement constraint.
        /// </summary>
        internal bool HasStatusEffectUsingFlag(Movements.MovementConstraint constraint)
        {
            Character.CharacterState current = StateMachine?.GetState();
            if (current != null && (current.StateData.MovementConstraints & constraint) != 0)
            {
                return true;
            }

            return StateFlags != null && StateFlags.HasMovementConstraint(constraint);
        }

        /// <summary>
        /// Ends the roots whose buff went away while a skill's recovery held the character.
        /// </summary>
        internal void ReleaseReleasedRoots()
        {
            StateFlags?.FinishReleasedRoots();
        }

        /// <summary>
        /// After a skill animation, the character stands upright facing its forward direction on the
        /// ground plane.
        /// </summary>
        internal void SetAnimatorRotationToFaceForward()
        {
            Vector3 forward = GameObject.WorldRotation * Vector3.Front;
            forward.Y = 0f;
            if (forward.Length > 0f)
            {
                facingLocked = false;
                GameObject.WorldRotation = Quaternion.LookAt(forward.Normalized);
            }
        }

        /// <summary>
        /// True while a cinematic plays on the character's object or on one of its parents (a
        /// cutscene moving it): its skills wait.
        /// </summary>
        public bool IsInvolvedInCutscene
        {
            get
            {
                for (GameObject o = GameObject; o != null; o = o.Parent)
                {
                    CinematicComponent cinematic = o.GetComponent<CinematicComponent>();
                    if (cinematic != null && cinematic.IsPlaying)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The character is shown as a threat: set from its threatening skill when the skill
        /// manager registers it.
        /// </summary>
        [TemplateIgnore(true)]
        public bool IsThreat { get; set; }

        /// <summary>
        /// The character is being aimed at by a skill's selection; the skill manager clears it
        /// when the selection phase may start again.
        /// </summary>
        [TemplateIgnore(true)]
        public bool IsBeingSelected { get; set; }

        /// <summary>
        /// The character stands in a safe zone: towers don't take it as a target while it is set.
        /// </summary>
        [TemplateIgnore(true)]
        public bool InSafeZone { get; set; }

        internal void ShieldPreventedDamage(float preventedDamage)
        {
            if (shieldPreventDamage != null)
            {
                shieldPreventDamage(this, preventedDamage);
            }
        }

        internal void BuffAppliedByCharacterWasAdded(BuffData buff)
        {
            if (buffAppliedByCharacterWasAdded != null)
            {
                buffAppliedByCharacterWasAdded(this, buff);
            }
        }

        internal void BuffAppliedByCharacterWasRemoved(BuffData buff)
        {
            if (buffAppliedByCharacterWasRemoved != null)
            {
                buffAppliedByCharacterWasRemoved(this, buff);
            }
        }

        /// <summary>
        /// The character moves through the ground: its approach avoids zones wherever it stands.
        /// </summary>
        internal bool throughGround;

        /// <summary>
        /// The nav tags of the dynamic zones the character's paths take into account; 0 for none.
        /// </summary>
        internal int dynamicZonesNavTag;

        /// <summary>
        /// The move the character's motor makes for a wanted direction: that direction, or none
        /// while its state lets it not move.
        /// </summary>
        internal Vector3 SimplifiedLinearMotor(Vector3 direction)
        {
            return StateMachine != null && !StateMachine.CanMove ? Vector3.Zero : direction;
        }

        /// <summary>
        /// The character is casting a skill (one of its skills is being applied).
        /// </summary>
        internal bool IsCastingEffectiveSkill { get { return SkillManager != null && SkillManager.SkillsInProgress; } }

        [Browsable(false), TemplateIgnore(true)]
        internal HashSet<ZoneComponent> HarmfulZonesEntered
        {
            get { return harmfulZonesEntered; }
            private set { harmfulZonesEntered = value; }
        }

        internal void SkillZoneEntered(ZoneComponent zone)
        {
            HarmfulZonesEntered.Add(zone);
        }

        internal void SkillZoneExited(ZoneComponent zone)
        {
            HarmfulZonesEntered.Remove(zone);
        }

        [Scriptable]
        public void StartSkill(SkillComponent.SkillHudPositionId skillIndex)
        {
            skillManager.RequestSkillStart((int)skillIndex);
        }

        [Scriptable]
        public void TeleportCharacter(Vector3 newPos, bool teleportOnly = false)
        {
            GameObject.WorldPosition = newPos;
            if (!teleportOnly)
                characterTeleported?.Invoke(this, EventArgs.Empty);
        }
        
        public void RotateCharacter(Quaternion rot)
        {
            GameObject.WorldRotation = rot;
        }

        bool IsMultiplayerDeathReviveNeeded
        {
            set { isMultiplayerDeathReviveNeeded = value; }
        }

        #region Specific Remote Functions
        [Remote(RemoteAttribute.Permission.ServerOnly, RemoteAttribute.Permission.OwnerOnly, true, false)]
        public void ReviveCharacter(Vector3 initialPosition)
        {
            Enabled = true;
            Position = initialPosition;
            Health.ReviveServerSideChecks();
            revive?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        public void UnregisterMorpheme()
        {
            Morpheme.UnregisterMorpheme();
        }

        public void RegisterMorpheme()
        {
            Morpheme.RegisterMorpheme();
        }

        public void RotateCharacterHorizontally(Angle horizontalAngle)
        {
            facingLocked = false;
            GameObject.LocalRotation = Quaternion.FromAngleAxis(horizontalAngle, Vector3.Up);
        }
   
        public void OffsetCharacterHorizontally(Angle horizontalAngle)
        {
            GameObject.LocalRotation *= Quaternion.FromAngleAxis(horizontalAngle, Vector3.Up);
        }

        internal void MarkAsProjectileTarget(SkillProjectileComponent projectile)
        {
            projectilesTargetingThisCharacter.Add(projectile);
            OnPropertChanged("IsTargetedByProjectile");
        }

        internal void UnMarkAsProjectileTarget(SkillProjectileComponent projectile)
        {
            projectilesTargetingThisCharacter.Remove(projectile);
            OnPropertChanged("IsTargetedByProjectile");
        }

        [Remote(RemoteAttribute.Permission.ServerOnly, RemoteAttribute.Permission.OwnerOnly, true, false)]
        void BroadcastCharacterUnspawnedEvent()
        {
            var unspawnedEventArgs = new CharacterUnspawnedEventArgs(this);

            RaiseEvent(CharacterUnspawnedEvent, unspawnedEventArgs);
        }

        private void Morpheme_MorphemeRagdollIssueEvent(object sender, EventArgs e)
        {
            CharacterDeathComponent characterDeath = GameObject.GetComponent<CharacterDeathComponent>();

            if ((characterDeath != null) && (characterDeath.IsDying == true))
            {
                GameObject.Destroy();
            }
        }

        /// <summary>
        /// True while the character walks or runs on its own: it moved on the ground over the last
        /// frame, alive, in a state that lets it move (a push, pull or stun moves it without
        /// locomotion).
        /// </summary>
        [Scriptable]
        public bool IsInLocomotion
        {
            get
            {
                if (IsDead || (stateMachine == null) || (stateMachine.GetState() == null) || !stateMachine.CanMove)
                {
                    return false;
                }

                return new Vector3(velocity.X, 0f, velocity.Z).LengthSq > LocomotionMinSpeed * LocomotionMinSpeed;
            }
        }

        /// <summary>
        /// The ground speed (units per second) under which the character counts as standing still.
        /// </summary>
        const float LocomotionMinSpeed = 0.1f;

        public bool IsMultiplayerTouchControlEnable
        {
            set { multiplayerTouchControlEnabled = value; }
        }

        /// <summary>
        /// The player's current order to the character (go to a place, attack a target), or null.
        /// </summary>
        internal HumanInputAction HumanInput { get; private set; }

        void SetHumanInput(HumanInputAction action)
        {
            HumanInput = action;
            if (goToPath != null)
            {
                goToPath = null;
                MoveInput = Vector2.Zero;
            }
            // A goto is walked along the path the character's nav query finds over the nav mesh,
            // straight to its position when it has none or finds none.
            GoToAction goTo = action as GoToAction;
            if (goTo != null)
            {
                goToPath = new List<Vector3>();
                NavQueryComponent navQuery = GameObject.GetComponent<NavQueryComponent>();
                if (navQuery != null && navQuery.ComputePath(Position, goTo.Position))
                {
                    var points = new Vector3[navQuery.GetPathPointCount()];
                    unsafe
                    {
                        fixed (Vector3* first = points)
                            navQuery.GetPathPoints((IntPtr)first);
                    }
                    goToPath.AddRange(points.Skip(1));
                }
                if (goToPath.Count == 0)
                    goToPath.Add(goTo.Position);
            }
        }

        /// <summary>
        /// A touch (place or target) kept while a skill is applied, to be given when it ends.
        /// </summary>
        Vector3? stackedTouchPosition;
        ITargetable stackedTouchTarget;

        /// <summary>
        /// The last touch given to the character in multiplayer touch control.
        /// </summary>
        internal Vector3? MultiplayerTouchPositionInput { get; private set; }
        internal ITargetable MultiplayerTouchTargetInput { get; private set; }

        void SetTouchControlInput(Vector3? position, ITargetable touchTarget)
        {
            MultiplayerTouchPositionInput = position;
            MultiplayerTouchTargetInput = touchTarget;
        }

        internal void GoTo(Vector3 position)
        {
            SetHumanInput(new GoToAction(position));
            stackedTouchPosition = null;
            stackedTouchTarget = null;
        }

        /// <summary>
        /// Heads for the destination's first position, as a touch move does.
        /// </summary>
        public void GotoPath(NavigationDestination destination)
        {
            GoTo(destination.targetPositions[0]);
        }

        void SeekAndAttack(ITargetable newTarget)
        {
            if (newTarget != null)
            {
                (newTarget as CharacterComponent)?.RegisterTarget(this);
                target = newTarget;
                SetHumanInput(new ChangeTargetAction(target));
                stackedTouchPosition = null;
                stackedTouchTarget = null;
            }
        }

        void RemoveTarget(bool removeGoTo = true)
        {
            if (target != null)
            {
                (target as CharacterComponent)?.UnregisterTarget(this);
                target = null;
                SetHumanInput(new ChangeTargetAction(null));
            }
            if (removeGoTo)
            {
                SetHumanInput(null);
            }
        }

        #region Specific Remote Functions
        void ChangeTargetPickedByPlayer(ITargetable newTarget)
        {
            SendTargetPickedByPlayerToServer(newTarget);

            if (targetPickedLastFrame != null)
            {
                targetPickedLastFrame = null;
            }
            if (newTarget != null)
            {
                targetPickedLastFrame = newTarget;
            }
        }

        [Remote(RemoteAttribute.Permission.OwnerOnly, RemoteAttribute.Permission.ServerOnly, true, false)]
        void SendTargetPickedByPlayerToServer(ITargetable targetPickedByPlayer)
        {
            this.targetPickedByPlayer = targetPickedByPlayer;
        }
        #endregion

        void ResetMovementVariables()
        {
            writtenClassName = null;
        }

        void Reset()
        {
            if (writtenClassName != characterClass.ToString())
            {
                writtenClassName = characterClass.ToString();
            }
            skillManager.ResetSkillCategories();
        }

        void StatsChanged(object sender, EventArgs e)
        {
            if (Health != null)
            {
                Health.RestoreToFullHealth();
            }
        }

        void AboutToTakeDamageToShare(object sender, AboutToTakeDamageEventArgs e)
        {
        }

        bool showCoverGraph;

        [TemplateIgnore(true)]
        public bool ShowCoverGraph
        {
            get { return showCoverGraph; }
            set { showCoverGraph = value; }
        }

        public class TrackProgressionDeathEventArgs : EventArgs
        {
            DamageReceivedEventArgs attacker;
            HealthComponent killed;

            public DamageReceivedEventArgs Attacker
            {
                get { return attacker; }
                private set { attacker = value; }
            }

            public HealthComponent Killed
            {
                get { return killed; }
                private set { killed = value; }
            }

            public Time TotalTime { get; private set; }

            public TrackProgressionDeathEventArgs(DamageReceivedEventArgs attacker, HealthComponent killed, Time totalTime)
            {
                Attacker = attacker;
                Killed = killed;
                TotalTime = totalTime;
            }
        }

        public class InitialPropertiesValue
        {
            public float MoveSpeed;
            public byte[] BuffsState;
            public float MaxHealth;
            public bool Invulnerable;
            public bool TriggerDeath;
            public int ComboCount;
        }

        public class LanePropertiesValue
        {
            public LaneComponent Lane;
        }

        public class CharacterAffectedEventArgs : EventArgs
        {
            public CharacterComponent Source;

            public CharacterAffectedEventArgs()
            {
            }

            public CharacterAffectedEventArgs(CharacterComponent source)
            {
                Source = source;
            }
        }

        public enum CharClass
        {
            Invalid = 0,
            Tank = 1,
            Support = 2,
            Assassin = 3,
            Marksman = 4,
            Fighter = 5,
            Mage = 6,
            Boss = 7,
            Powerup = 8,
            Building = 9,
            Minion = 10,
        }
    }
}
