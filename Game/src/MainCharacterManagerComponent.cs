using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;

namespace Game
{
    /// <summary>
    /// Module in charge of setting up the main character and the slaves in case of MOBA prototype. Moreover this component manages all available controllers and allows to switch in between
    /// them.
    /// </summary>
    [KeepInHeadlessMode(false)]
    [Component("Character/Main Character/Main Character Manager", false)]
    internal class MainCharacterManagerComponent : Component
    {
        #region attributes, properties, events

        /// <summary>
        /// The public CharacterFollowed property has its own hidden backing store, so assigning
        /// this field does not change what the property returns.
        /// </summary>
        private CharacterComponent characterFollowed;

        /// <summary>
        /// The character to be controlled.
        /// </summary>
        public CharacterComponent CharacterFollowed { get; private set; }

        /// <summary>
        /// The target the player is pointed at (a looping spawner's first live pawn), null when
        /// none.
        /// </summary>
        public HealthComponent HighlightedTarget { get; private set; }

        public void HighlightSpecificTarget(HealthComponent target)
        {
            HighlightedTarget = target;
        }

        /// <summary>
        /// Ends the player's interaction with the highlighted target (it died); clearHighlight
        /// drops the highlight.
        /// </summary>
        public void ResetInteraction(bool clearHighlight)
        {
            if (clearHighlight)
                HighlightedTarget = null;
        }

        /// <summary>
        /// Currently available slave pieces used to generate a dynamic MOBA HUD interface.
        /// </summary>
        public IEnumerable<MainCharacterSlaveComponent> Slaves
        {
            // Get-only, so it can be assigned only in a constructor; it is separate from the
            // slaves set, where adding the same slave twice is ignored.
            get;
        }

        /// <summary>
        /// Set of slaves.
        /// </summary>
        private HashSet<MainCharacterSlaveComponent> slaves;

        /// <summary>
        /// Starts with no slaves; Slaves shows the set.
        /// </summary>
        public MainCharacterManagerComponent()
        {
            slaves = new HashSet<MainCharacterSlaveComponent>();
            Slaves = slaves;
        }

        public FactionComponent playerFaction;

        /// <summary>
        /// Explicit accessors keep the delegates private so only this class raises them; a handler
        /// added twice runs twice and one remove drops one copy.
        /// </summary>
        private EventHandler<MainCharacterChangedEventArgs> characterChangedEvent;
        private EventHandler<SlaveChangedEventArgs> slaveAddedEvent;
        private EventHandler<SlaveChangedEventArgs> slaveRemovedEvent;
        private EventHandler automodeDisabledEvent;

        /// <summary>
        /// With no subscribers the backing delegate is null, so raising it needs a null check.
        /// </summary>
        public event EventHandler<MainCharacterChangedEventArgs> CharacterChangedEvent
        {
            add { characterChangedEvent += value; }
            remove { characterChangedEvent -= value; }
        }

        public event EventHandler<SlaveChangedEventArgs> SlaveAddedEvent
        {
            add { slaveAddedEvent += value; }
            remove { slaveAddedEvent -= value; }
        }

        public event EventHandler<SlaveChangedEventArgs> SlaveRemovedEvent
        {
            add { slaveRemovedEvent += value; }
            remove { slaveRemovedEvent -= value; }
        }

        public event EventHandler AutomodeDisabledEvent
        {
            add { automodeDisabledEvent += value; }
            remove { automodeDisabledEvent -= value; }
        }

        /// <summary>
        /// Told when a champion allied to the main character is attacked.
        /// </summary>
        public event EventHandler<CharacterComponent.CharacterAffectedEventArgs> EventAllyAttacked;

        /// <summary>
        /// Specify if the player is controlling the main character manually or not.
        /// </summary>
        public bool automodeEnabled;

        /// <summary>
        /// Specify if all the characters are locked because of an scripted cinematic sequence for example.
        /// </summary>
        public bool allCharactersLocked;

        /*
         * Cached
         */
        private TacticalModeComponent tacticalModeComponent;
        private GameplayComponent gameplayCmp;

        /// <summary>
        /// For optimization purpose we need to cache the material parameter.
        /// </summary>
        private IMaterialParameter playerPosGlobalParameter;

        /// <summary>
        /// Static, so these switches are shared by every manager and stay set for the life of the
        /// process until written again.
        /// </summary>
        private static bool playerSwapDefault = false;
        private static bool playerSwapAutomode = false;

        /// <summary>
        /// Set-only debug switch in the Controls group; this class reads the private static fields
        /// directly.
        /// </summary>
        [Debug("Controls")]
        public static bool PlayerSwap_Default
        {
            set
            {
                playerSwapDefault = value;
            }
        }

        [Debug("Controls")]
        public static bool PlayerSwap_Automode
        {
            set
            {
                playerSwapAutomode = value;
            }
        }


        [Debug("Controls")]
        public static bool PlayerSwap_TacticalMode
        {
            set
            {
                playerSwapTacticalMode = value;
            }
        }

        private static bool playerSwapTacticalMode = false;

        [Debug("Controls")]
        public static bool PlayerSwap_Pause
        {
            set
            {
                playerSwapPause = value;
            }
        }

        private static bool playerSwapPause = false;
        #endregion

        #region API

        /// <summary>
        /// Once available switch the main character to the next one.
        /// </summary>
        public void SwitchToNextCharacter()
        {
            FactionComponent faction = PartyFaction;
            if (faction == null)
                return;
            List<CharacterComponent> party = faction.AliveCharactersInTheFaction.ToList();
            if (party.Count > 0)
                Attach(party[(party.IndexOf(CharacterFollowed) + 1) % party.Count]);
        }

        /// <summary>
        /// The player characters of the match, over every running faction.
        /// </summary>
        public List<CharacterComponent> MultiplayerCharacters
        {
            get { return Factions.Instance.All.SelectMany(f => f.CharactersInTheFaction).Where(c => c.IsPlayer).ToList(); }
        }

        /// <summary>
        /// The role of the character that object belongs to (the object or its nearest parent), as
        /// the player sees it: Player for a player's character (a match player's, or the one
        /// followed), else its faction's side (Ally, Enemy), or for a faction of no fixed side (a
        /// match's) its side to the followed character's (Enemy for an opposite faction, else Ally);
        /// None without a character or a faction, or such a side with no followed character.
        /// </summary>
        public static CharacterRole FindCharacterRole(GameObject gameObject)
        {
            CharacterComponent character = gameObject.GetNearestComponent<CharacterComponent>();
            if (character == null || character.Faction == null)
                return CharacterRole.None;
            if (character.IsPlayer || (Instance != null && Instance.CharacterFollowed == character))
                return CharacterRole.Player;
            switch (character.Faction.Type)
            {
                case FactionType.Ally:
                    return CharacterRole.Ally;
                case FactionType.Enemy:
                    return CharacterRole.Enemy;
                default:
                    FactionComponent followedFaction = Instance?.CharacterFollowed?.Faction;
                    if (followedFaction == null)
                        return CharacterRole.None;
                    return followedFaction.IsHostile(character.GameObject) ? CharacterRole.Enemy : CharacterRole.Ally;
            }
        }

        /// <summary>
        /// The player's character of that hero (the one followed or one of the slaves), or null
        /// when the player has none (it left the match).
        /// </summary>
        public CharacterComponent GetCharacter(string heroId)
        {
            if (CharacterFollowed != null && CharacterFollowed.HeroID == heroId)
                return CharacterFollowed;
            return slaves == null ? null : slaves.Select(slave => slave.Character).FirstOrDefault(character => character != null && character.HeroID == heroId);
        }

        /// <summary>
        /// Brings back the dead characters of the player's party, each where it fell.
        /// </summary>
        public void RespawnPlayerParty()
        {
            if (playerFaction == null)
                return;
            foreach (CharacterComponent character in new List<CharacterComponent>(playerFaction.CharactersInTheFaction))
                if (character.IsDead)
                    character.ReviveCharacter(character.GameObject.WorldPosition);
        }

        /// <summary>
        /// The objects of the party of the match player of that id (the player's faction when no
        /// such player plays): the character followed first, then the faction's other characters
        /// (the party RespawnPlayerParty revives). The party is the same whatever the hero game
        /// type.
        /// </summary>
        public List<GameObject> GetPlayerParty(int playerId, GameMode heroGameType = GameMode.None)
        {
            PlayerComponent player = MultiplayerComponent.Get()?.Players?.FirstOrDefault(p => p.UniqueID == playerId);
            FactionComponent faction = player?.Faction ?? playerFaction;
            List<GameObject> party = new List<GameObject>();
            if (CharacterFollowed != null && (faction == null || CharacterFollowed.Faction == faction))
                party.Add(CharacterFollowed.GameObject);
            if (faction != null)
                party.AddRange(faction.CharactersInTheFaction.Where(c => c != CharacterFollowed).Select(c => c.GameObject));
            return party;
        }

        /// <summary>
        /// The hero at that place in the player's party, null when the party has none there.
        /// </summary>
        public System.Threading.Tasks.Task<GameObject> GetHero(int playerId, int index)
        {
            List<GameObject> party = GetPlayerParty(playerId);
            return System.Threading.Tasks.Task.FromResult(index < party.Count ? party[index] : null);
        }

        /// <summary>
        /// Create a new character on the spot and control him.
        /// </summary>
        public void SwitchMainCharacter(CharacterSpawnInfo spawnInfo) { }

        /// <summary>
        ///     Switch main character to the one with the given index in the predefined list of playable characters.
        /// </summary>
        /// <param name="index">List index.</param>
        public void SwitchMainCharacter(int index)
        {
            CharacterComponent character = PartyFaction?.CharactersInTheFaction.ElementAtOrDefault(index);
            if (character != null)
                Attach(character);
        }

        /// <summary>
        /// The faction whose characters the player switches between: the player's, else the followed character's.
        /// </summary>
        private FactionComponent PartyFaction
        {
            get { return playerFaction ?? (CharacterFollowed != null ? CharacterFollowed.Faction : null); }
        }

        /// <summary>
        ///     Setup the main character to be controlled to the given one.
        /// </summary>
        /// <param name="toFollow">The character to be controlled.</param>
        public void Attach(CharacterComponent toFollow)
        {
            if (toFollow == CharacterFollowed)
                return;
            CharacterComponent oldCharacter = CharacterFollowed;
            Detach();
            CharacterFollowed = toFollow;
            // The player controls it now: its own AI stops.
            foreach (BT_Root ai in toFollow.GameObject.GetComponents<BT_Root>())
                ai.Enabled = false;
            characterChangedEvent?.Invoke(this, new MainCharacterChangedEventArgs(toFollow, oldCharacter));
        }

        /// <summary>
        ///     If attached, detach the main character.
        /// </summary>
        public void Detach()
        {
            // The character left runs its own AI again.
            if (CharacterFollowed != null)
                foreach (BT_Root ai in CharacterFollowed.GameObject.GetComponents<BT_Root>())
                    ai.Enabled = true;
            CharacterFollowed = null;
        }

        /// <summary>
        /// Raised as the player's character starts a move of its own.
        /// </summary>
        public static event EventHandler PlayerMovedStarted;

        /// <summary>
        /// The player's character started to move: the listeners are told.
        /// </summary>
        public static void NotifyPlayerMovedStarted(object sender)
        {
            PlayerMovedStarted?.Invoke(sender, EventArgs.Empty);
        }

        /// <summary>
        /// The focus goes to that object's character: it becomes the character followed.
        /// </summary>
        public void RequestFocus(GameObject target)
        {
            CharacterComponent character = target == null ? null : target.GetComponentInChildren<CharacterComponent>();
            if (character == null || character == CharacterFollowed)
                return;
            CharacterFollowed = character;
            characterChangedEvent?.Invoke(this, new MainCharacterChangedEventArgs(character));
        }

        /// <summary>
        /// Remove an slave from the main character list of slaves and if automode enabled set to a slave controlled by the player.
        /// </summary>
        /// <param name="slaveToRemove">Targeted slave.</param>
        public void RemoveSlave(MainCharacterSlaveComponent slaveToRemove) { }
 #endregion

        #region world events handling

        /// <summary>
        /// Handle change between selectable characters.
        /// </summary>
        private void OnCharacterChanged() { }

        /// <summary>
        /// Attached to the followed character's death; it must come off in Detach, or a character
        /// that is no longer followed still triggers it.
        /// </summary>
        private void OnDeathEvent(object sender, DamageReceivedEventArgs e) { }

        #endregion

        /// <summary>
        /// Public, so automode can be flipped by other components as well as from this one's own
        /// input handling.
        /// </summary>
        public void ToggleAutomode() { }

        /*
         * Module lifecycle
         */

        /// <summary>
        /// The level's main character manager, from its creation to its destruction.
        /// </summary>
        public static MainCharacterManagerComponent Instance { get; private set; }

        private readonly HashSet<GameObject> tacticalModeCharacters = new HashSet<GameObject>();

        /// <summary>
        /// The characters registered for the tactical mode (their AI controllers register them
        /// when the tactical mode is enabled on them and unregister them when it is left).
        /// </summary>
        public IReadOnlyCollection<GameObject> TacticalModeCharacters { get { return tacticalModeCharacters; } }

        /// <summary>
        /// Registers a character for the tactical mode; a character already registered is kept once.
        /// </summary>
        public void Register(GameObject character)
        {
            tacticalModeCharacters.Add(character);
        }

        /// <summary>
        /// Removes a character from the tactical mode's characters.
        /// </summary>
        public void UnRegister(GameObject character)
        {
            tacticalModeCharacters.Remove(character);
        }

        protected override void OnCreate()
        {
            Instance = this;
        }

        protected override void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }

        public override void OnStart()
        {

        }

        /// <summary>
        /// The followed character's "Switch Character Sequence" press (Tab) switches the main character to the next one,
        /// a "Switch Character N" press (keys 1 to 4) to the party's Nth.
        /// </summary>
        public override void OnPostUpdate()
        {
            CharacterInputComponent input = CharacterFollowed != null ? CharacterFollowed.Input : null;
            if (input != null && input.PressCount("Switch Character Sequence") == 1)
                SwitchToNextCharacter();
            for (int i = 1; input != null && i <= 4; i++)
                if (input.PressCount("Switch Character " + i) == 1)
                    SwitchMainCharacter(i - 1);
        }
    }
}
