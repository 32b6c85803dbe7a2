/*
 * Tracks one HealthBarUpdateInfo per character GameObject and turns that character's health,
 * damage, heal, buff, shield, meter, animator and target events into bar data for the HUD.
 * RegisterCharacter subscribes to the character's components, builds the entry and announces it
 * through HealthBarRegisterEvent. UnregisterCharacter removes those subscriptions and the entry.
 * The handlers only copy values into the entry and raise NeedUpdate. OnUpdate then sends each
 * flagged entry through HealthBarInfoChangedEvent, and UpdateHealthBar decides its visibility on
 * the way. Boss entries also get a slot index, which is renumbered from the lowest remaining slot
 * as bosses come and go.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Sequences;
using Ixtarex.Util;

#endregion

namespace Game
{
    /// <summary>
    /// Holds the bar database and the handlers that fill it. Characters can register before
    /// OnPostStart runs, so the level parameters and the camera are looked up again wherever they
    /// are still null.
    /// </summary>
    [KeepInHeadlessMode(false)]
    [Component("UI/Hud Health Bars", false)]
    public class HudHealthBarsComponent : Component, IFastAccess
    {
        
        /// <summary>
        /// Mutable per-character bar state. The same instance stays in the database and is handed
        /// to listeners inside HealthBarInfoChangedEventArgs, so listeners read whatever the
        /// handlers last wrote rather than a snapshot.
        /// </summary>
        public class HealthBarUpdateInfo
        {
            /// <summary>
            /// continuous amount, adjusted by the myDamageable
            /// </summary>
            internal float dotDamage;
            /// <summary>
            /// Rate read from HealthComponent.GetRegenAmount each time health changes, damage lands
            /// or a heal lands.
            /// </summary>
            internal float regenHeal;
            
            /// <summary>
            /// The myDamageable component for this health info
            /// </summary>
            private IDamageable myDamageable;

            /// <summary>
            /// My health component - or null if no one is using my damageable
            /// </summary>
            private HealthComponent myHealthComponent;

            /// <summary>
            /// Is the character visible
            /// </summary>
            private bool myVisible;

            /// <summary>
            /// Does my health bar need to update
            /// </summary>
            private bool myNeedUpdate;

            /// <summary>
            /// old myHealthBarAmount
            /// </summary>
            private float myHealthBarAmount;

            /// <summary>
            /// old MyMaxHealth
            /// </summary>
            private float myMaxHealth;

            private float myShieldAmount;
            private float myShieldMax;

            /// <summary>
            /// True from RegisterHealthBar until UnregisterHealthBar.
            /// </summary>
            private bool myIsRegistered;

            /// <summary>
            /// Buff component that changed icon buffs or received a buff; OnUpdate marks it Updated
            /// before sending the entry.
            /// </summary>
            private BuffComponent myBuffsToUpdate;

            private float myDamageEnduredAmount;

            /// <summary>
            /// RemoveDebugText blanks this only when it holds non-whitespace text.
            /// </summary>
            private string myDebugText;

            private HudHealthBarsComponent.HealthBarType myHealthBarType;

            /// <summary>
            /// Boss bar slot. -1 means no slot; otherwise RegisterHealthBar assigns it and
            /// UnregisterHealthBar renumbers it.
            /// </summary>
            private int myHealthBarIndex;

            /// <summary>
            /// Copied from CharacterComponent.Role when the character registers; in this component
            /// only RegisterCharacter writes it.
            /// </summary>
            private CharacterRole myCharacterRole;

            /// <summary>
            /// Created on the first text and only appended to by this component. Damage and heal
            /// texts carry the entry's CharacterRole as their TargetRole.
            /// </summary>
            private List<CombatText> myCombatTexts;

            /// <summary>
            /// UpdateFocusedTarget keeps at most one entry focused. FocusTarget sets one entry
            /// without clearing the others.
            /// </summary>
            private bool myIsFocused;

            /// <summary>
            /// 2 while the animator's IsCastingAnim is 1, otherwise 0. Changing it does not raise
            /// NeedUpdate.
            /// </summary>
            private float myChannelingTime;

            /// <summary>
            /// Seeded with every meter under the character at registration and grown by meter
            /// events. Because it is a HashSet, a meter that fires repeatedly is stored once. While
            /// the set is non-empty it keeps the bar visible at full health.
            /// </summary>
            private HashSet<MeterComponent> myMetersToUpdate;
            public IDamageable Damageable
            {
                get
                {
                    return myDamageable;
                }
                internal set
                {
                    myDamageable = value;
                }
            }

            public HealthComponent HealthCmp
            {
                get
                {
                    return myHealthComponent;
                }
                internal set
                {
                    myHealthComponent = value;
                }
            }

            public Vector2 HealthBarScreenPos { get; internal set; }

            public Vector2 CharacterScreenPos { get; internal set; }

            public bool NeedUpdate
            {
                get
                {
                    return myNeedUpdate;
                }
                internal set
                {
                    myNeedUpdate = value;
                }
            }

            public bool Visible
            {
                get
                {
                    return myVisible;
                }
                internal set
                {
                    myVisible = value;
                }
            }

            public float HealthAmount
            {
                get
                {
                    return myHealthBarAmount;
                }
                internal set
                {
                    myHealthBarAmount = value;
                }
            }

            public float MaxHealth
            {
                get
                {
                    return myMaxHealth;
                }
                internal set
                {
                    myMaxHealth = value;
                }
            }

            public float ShieldAmount {
                get {
                    return myShieldAmount;
                }
                internal set {
                    myShieldAmount = value;
                }
            }

            public float ShieldMax {
                get {
                    return myShieldMax;
                }
                internal set {
                    myShieldMax = value;
                }
            }

            public float DamageEnduredAmount
            {
                get
                {
                    return myDamageEnduredAmount;
                }
                internal set
                {
                    myDamageEnduredAmount = value;
                }
            }

            public bool IsRegistered
            {
                get
                {
                    return myIsRegistered;
                }
                internal set
                {
                    myIsRegistered = value;
                }
            }

            public BuffComponent BuffsToUpdate
            {
                get
                {
                    return myBuffsToUpdate;
                }
                internal set
                {
                    myBuffsToUpdate = value;
                }
            }

            public string DebugText {
                get {
                    return myDebugText;
                }
                internal set {
                    myDebugText = value;
                }
            }

            public HudHealthBarsComponent.HealthBarType HealthBarType {
                get {
                    return myHealthBarType;
                }
                internal set {
                    myHealthBarType = value;
                }
            }

            public int  BossHealthBarIndex {
                get {
                    return myHealthBarIndex;
                }
                internal set {
                    myHealthBarIndex = value;
                }
            }

            public CharacterRole CharacterRole
            {
                get {
                    return myCharacterRole;
                }
                internal set {
                    myCharacterRole = value;
                }
            }

            public List<CombatText> CombatTexts {
                get {
                    return myCombatTexts;
                }
                internal set {
                    myCombatTexts = value;
                }
            }

            public bool IsFocused {
                get {
                    return myIsFocused;
                }
                internal set {
                    myIsFocused = value;
                }
            }

            public float ChannelingTime {
                get {
                    return myChannelingTime;
                }
                internal set {
                    myChannelingTime = value;
                }
            }

            public HashSet<MeterComponent> MetersToUpdate {
                get {
                    return myMetersToUpdate;
                }
                internal set {
                    myMetersToUpdate = value;
                }
            }
        }

        /// <summary>
        /// Level setting for ally and enemy bars. In UpdateHealthBar, allies show only for Always
        /// or the debug force, so OnlyIfDamaged hides them. Enemies show for anything but Never,
        /// and the damage test is applied separately.
        /// </summary>
        public enum HPBarVisibility : int
        {
            Never,
            Always,
            OnlyIfDamaged,
        }

        /// <summary>
        /// Bar category. UpdateHealthBar replaces the stored value with the health component's own
        /// HealthBarType before each send, and a Boss type hides the floating bar there.
        /// </summary>
        [Scriptable]
        public enum HealthBarType : int
        {
            Champion,
            Minion,
            Boss,
            Escort,
            // The HUD's bars of the player's side and of the foes (HUDHealthBar.RefreshBar).
            Player,
            Enemy,
        }

        public Angle MinCameraAngle { set {; } }
        public float MinCameraAngleHeightOffset { set {; } }

        public Angle MaxCameraAngle { set {; } }
        public float MaxCameraAngleHeightOffset { set {; } }

        public float MinCameraHeight { set {; } }
        public float MinCameraHeightHeightOffset { set {; } }
        public float MaxCameraHeight { set {; } }
        public float MaxCameraHeightHeightOffset { set {; } }

        /// <summary>
        /// Raised from UpdateHealthBar with this component as sender, once per flagged entry per
        /// update.
        /// </summary>
        public event EventHandler<HealthBarInfoChangedEventArgs> HealthBarInfoChangedEvent;
        /// <summary>
        /// Raised with a null sender: true on registration, false on removal, and true again for
        /// every entry when the HUD reports ready.
        /// </summary>
        public event EventHandler<HealthBarRegisterEventArgs> HealthBarRegisterEvent;

        #region Private methods

        private float minCameraAngleHeightOffset;
        private float maxCameraAngleHeightOffset;
        private float minCameraHeight;
        private float minCameraHeightHeightOffset;
        private float maxCameraHeight;
        private float maxCameraHeightHeightOffset;

        /// <summary>
        /// Looked up once in OnPostStart; the camera and level parameters are fetched again
        /// wherever they are still null.
        /// </summary>
        private MainCharacterManagerComponent mainCharacterManager;
        private TopDownCameraComponent mainTopDownCamera;
        private LevelParametersComponent levelParameters;
        private GamePreferencesComponent gamePreferences;
        private GameplayComponent gameplayComponent;
        private MultiplayerComponent multiplayer;
        /// <summary>
        /// May be null, so both its subscription and its unsubscription use null-conditional
        /// access.
        /// </summary>
        private HudComponent hud;

        /// <summary>
        /// collection of all HealthBars loaded in level - key being their owner and value being their HealthInfo
        /// </summary>
        private Dictionary<GameObject, HealthBarUpdateInfo> healthBarDatabase = new Dictionary<GameObject, HealthBarUpdateInfo>();
        
        #endregion

        /// <summary>
        /// Caches the world-root singletons and subscribes to character changes and HUD readiness;
        /// OnStop undoes exactly these two subscriptions. The character manager is dereferenced
        /// without a check, so it must exist.
        /// </summary>
        public override void OnPostStart()
        {
            this.mainCharacterManager = World.Root.GetComponent<MainCharacterManagerComponent>(true);
            mainCharacterManager.CharacterChangedEvent += MainCharacterManager_CharacterChangedEvent;
            mainTopDownCamera = World.Root.GetComponent<TopDownCameraComponent>(true);

            gamePreferences = World.Root.GetComponent<GamePreferencesComponent>(true);
            levelParameters = World.Root.GetComponent<LevelParametersComponent>(true);

            this.multiplayer = World.Root.GetComponent<MultiplayerComponent>(true);

            // The HUD comes up after the level's characters registered their bars: it gets them once ready.
            hud = World.Root.GetComponent<HudComponent>(true);
            hud?.HUDReadyEvent += OnHUDReady;
        }

        /// <summary>
        /// The HUD listens now: each bar registered before it did is registered again for it, and sent.
        /// </summary>
        private void OnHUDReady(object sender, EventArgs e)
        {
            foreach (KeyValuePair<GameObject, HealthBarUpdateInfo> kvp in healthBarDatabase)
            {
                HealthBarRegisterEvent?.Invoke(null, new HealthBarRegisterEventArgs(kvp.Key, true));
                // Flagging the entry makes the next OnUpdate send its current data to the HUD as
                // well.
                kvp.Value.NeedUpdate = true;
            }
        }

        #region Character Callbacks

        /// <summary>
        /// First repairs roles, then handles entering and leaving the hub. ToList materializes the
        /// matching characters before RefreshRole runs, so anything those calls trigger does not
        /// act on a live enumeration of the dictionary keys.
        /// </summary>
        private void MainCharacterManager_CharacterChangedEvent(object sender, MainCharacterChangedEventArgs e)
        {
            // A character whose side came before there was a character to follow (a match client hears its champions'
            // sides before its own champion) had no role as the player sees it: it takes it now.
            foreach (CharacterComponent character in healthBarDatabase.Keys.Select(owner => owner.GetComponent<CharacterComponent>()).Where(character => character != null
                && character.Role == CharacterRole.None && MainCharacterManagerComponent.FindCharacterRole(character.GameObject) != CharacterRole.None).ToList())
                character.RefreshRole();
            // RegisterCharacter returns early for an already registered character, but the type is
            // still set to Champion afterwards.
            if (e.CharacterFollowed != null && e.OldCharacter == null) // enter hub
            {
                RegisterCharacter(e.CharacterFollowed.GameObject);
                UpdateHealthBarType(e.CharacterFollowed.GameObject, HealthBarType.Champion);
            }
            if (e.CharacterFollowed == null && e.OldCharacter != null) // exit hub and destroy stage
            {
                UnregisterCharacter(e.OldCharacter.GameObject);
                UpdateHealthBarType(e.OldCharacter.GameObject, HealthBarType.Escort);
            }
        }

        /// <summary>
        /// Mirrors the subscriptions made in OnPostStart.
        /// </summary>
        public override void OnStop()
        {
            mainCharacterManager.CharacterChangedEvent -= this.MainCharacterManager_CharacterChangedEvent;
            hud?.HUDReadyEvent -= OnHUDReady;
        }

        /// <summary>
        /// Sends every entry whose NeedUpdate is set. NeedUpdate is not cleared here, so a flagged
        /// entry is sent on every update until NoUpdateNeeded clears all flags. A listener must not
        /// register characters during the send, because that adds to the dictionary being
        /// enumerated.
        /// </summary>
        public override void OnUpdate()
        {
            // New frame update
            foreach (KeyValuePair<GameObject, HealthBarUpdateInfo> kvp in healthBarDatabase)
            {
                HealthBarUpdateInfo healthBarInfo = kvp.Value;

                // If health bar is inactive, continue to next item in dictionary
                if (!healthBarInfo.NeedUpdate)
                    continue;

                if (healthBarInfo.BuffsToUpdate != null)
                    healthBarInfo.BuffsToUpdate.Updated = true; // consume

                UpdateHealthBar(healthBarInfo, kvp.Key);
                // Visible is reset after each send, so a value set by a handler lasts only until
                // the next send.
                healthBarInfo.Visible = false;
            }
        }

        #endregion

        /// <summary>
        /// Refreshes the bar type from the health component. Only when someone is listening does it
        /// work out visibility and the match player's name and raise HealthBarInfoChangedEvent.
        /// </summary>
        private void UpdateHealthBar(HealthBarUpdateInfo updateInfo, GameObject owner)
        {
            // This overwrites any type stored by UpdateHealthBarType with the health component's
            // value.
            updateInfo.HealthBarType = updateInfo.Damageable.Health.HealthBarType;
            bool buffsVisible = false;

            if (HealthBarInfoChangedEvent != null)
            {
                // send Data Update
                var curDmg = updateInfo.Damageable;
                // The player's camera can start after this component (a party spawner makes it):
                // looked up again until there is one, as SetColor looks it up.
                mainTopDownCamera ??= World.Root.GetComponent<TopDownCameraComponent>(true);
                // Example: with no level parameters, showAllies is false, because null is not
                // Always, unless ForceShowAllyHPBars is on.
                bool showAllies = (levelParameters?.ShowAllyHPBars == HPBarVisibility.Always || ForceShowAllyHPBars);

                // With no level parameters this is true, because null is not Never; OnlyIfDamaged
                // also passes here, and the damage part is tested in the third group.
                bool showEnemies = levelParameters?.ShowEnemyHPBars != HPBarVisibility.Never;

                // A player character is the player's (its role) or a match player's, the only ones that carry a nickname.
                PlayerComponent player = multiplayer?.Players.FirstOrDefault(p => p.CharacterObject == updateInfo.Damageable.GameObject);
                // A bar shows only when all three groups hold. First, the character has a faction,
                // is not the camera owner, is a player character and is not of Boss type. Second,
                // an opposite-faction enemy needs showEnemies on, any other character showAllies (so does every
                // character while the camera follows none, its player's champion fallen). Third, the
                // character is the most damaged entity or has at least one meter pending.
                bool healthBarVisible = !(curDmg.Faction == null || ReferenceEquals(curDmg.GameObject, mainTopDownCamera.GameObject) || (updateInfo.CharacterRole != CharacterRole.Player && player == null) || updateInfo.HealthBarType == HealthBarType.Boss) &&
                                        (mainTopDownCamera.CommandCharacter?.Faction.IsHostile(curDmg.GameObject) == true ? showEnemies : showAllies) &&
                                        (!curDmg.Health.AtMax || (updateInfo.MetersToUpdate != null && updateInfo.MetersToUpdate.Count > 0));

                // A character of no match player sends an empty string.
                string playerName = player?.PlayerName ?? "";
                // Example: an enemy match player at 80 of 100 health, hostile to the command
                // character, with ShowEnemyHPBars set to OnlyIfDamaged, passes all three groups
                // and is sent as visible. At 100 of 100 it stays visible while MetersToUpdate is
                // non-empty, and RegisterCharacter seeds that set with all of its meters.
                HealthBarInfoChangedEvent(this, new HealthBarInfoChangedEventArgs(owner, updateInfo, healthBarVisible, buffsVisible, playerName));
            }
        }

        /// <summary>
        /// The health handlers assume the sender's object is in the database. They are attached in
        /// RegisterCharacter and detached in UnregisterCharacter before the entry is removed, so an
        /// entry exists while they are subscribed.
        /// </summary>
        private void OnHealthChanged(object sender, HealthChangedEventArgs e)
        {
            HealthComponent healthcomponent = (HealthComponent)sender;

            HealthBarUpdateInfo updateInfo;
            healthBarDatabase.TryGetValue(healthcomponent.GameObject, out updateInfo);

            // Takes both the amount and the maximum, while the damage and heal handlers update
            // only the amount.
            updateInfo.HealthAmount = healthcomponent.Amount;
            updateInfo.MaxHealth = healthcomponent.Max;

            updateInfo.NeedUpdate = true;
            updateInfo.regenHeal = healthcomponent.GetRegenAmount();
        }

        /// <summary>
        /// Copies the new amount, queues a damage text of the hit's size (critical or normal, with
        /// its elemental relation), and refreshes the regen and GetODamageAmount values.
        /// </summary>
        private void OnDamageReceived(object sender, DamageReceivedEventArgs e)
        {
            
            HealthComponent healthcomponent = (HealthComponent)sender;

            HealthBarUpdateInfo updateInfo;
            healthBarDatabase.TryGetValue(healthcomponent.GameObject, out updateInfo);
            updateInfo.HealthAmount = healthcomponent.Amount;

            updateInfo.NeedUpdate = true;
            if (updateInfo.CombatTexts == null)
                updateInfo.CombatTexts = new List<CombatText>();
            // The hit's amount goes on the bar as its combat text.
            updateInfo.CombatTexts.Add(new CombatText(e.Amount, e.Amount) { Type = e.IsCriticalHit ? CombatTextType.CriticalDamage : CombatTextType.Damage, ElementalRelation = e.ElementalRelation, TargetRole = updateInfo.CharacterRole });

            updateInfo.regenHeal = healthcomponent.GetRegenAmount();
            updateInfo.dotDamage = healthcomponent.GetODamageAmount();
        }

        /// <summary>
        /// Same steps as the damage handler, but the text is a Heal with a neutral elemental
        /// relation.
        /// </summary>
        private void OnHealReceived(object sender, HealReceivedEventArgs e)
        {
            HealthComponent healthcomponent = (HealthComponent)sender;

            HealthBarUpdateInfo updateInfo;
            healthBarDatabase.TryGetValue(healthcomponent.GameObject, out updateInfo);

            updateInfo.HealthAmount = healthcomponent.Amount;
            updateInfo.NeedUpdate = true;
            if (updateInfo.CombatTexts == null)
                updateInfo.CombatTexts = new List<CombatText>();
            updateInfo.CombatTexts.Add(new CombatText(e.Amount, e.Amount) { Type = CombatTextType.Heal, ElementalRelation = ElementalRelation.Neutral, TargetRole = updateInfo.CharacterRole });

            updateInfo.regenHeal = healthcomponent.GetRegenAmount();
            updateInfo.dotDamage = healthcomponent.GetODamageAmount();
        }

        /// <summary>
        /// Only buff changes on characters that have icon buffs flag the bar. The indexer requires
        /// the character to be registered.
        /// </summary>
        private void OnBuffChanged(object sender, EventArgs e)
        {
            BuffComponent buffComponent = (BuffComponent)sender;
            if (buffComponent.HasBuffsWithIcon)
            {
                HealthBarUpdateInfo updateInfo = healthBarDatabase[buffComponent.GameObject];
                updateInfo.BuffsToUpdate = buffComponent;
                updateInfo.NeedUpdate = true;
            }
        }

        // BY NOW, WE REGISTER ALL BUFFS ON HEALTHBARS
        private void OnBuffAdded(object sender, BuffComponent.BuffEventArgs e)
        {
            // Records the buff component but does not raise NeedUpdate, so the new buff shows with
            // the entry's next flagged send. A sender that is not registered is ignored.
            HealthBarUpdateInfo update;
            
            // register for damageable
            if (healthBarDatabase.TryGetValue(((BuffComponent)sender).GameObject, out update))
            {
                // The buff is already in the damageable's buff component that raised the event.
                BuffComponent damageableBuffs = (BuffComponent)sender;
                update.BuffsToUpdate = damageableBuffs;
            }
        }

        /// <summary>
        /// Any property change recomputes focus; the property name is not checked.
        /// </summary>
        private void OnCharacterPropertyChanged(Component sender, string propertyName)
        {
            UpdateFocusedTarget(sender.GetComponent<CharacterComponent>());
        }

        /// <summary>
        /// Clears focus on every entry, then focuses the entry of the target this character picked,
        /// provided the character has a role and the target is registered. Example: A is focused,
        /// then a character picks B; A ends unfocused and B focused. NeedUpdate is not raised.
        /// </summary>
        private void UpdateFocusedTarget(CharacterComponent character)
        {
            foreach (var item in healthBarDatabase)
                item.Value.IsFocused = false;

            HealthBarUpdateInfo updateInfo;
            if (character.Role != CharacterRole.None && character.TargetPickedByPlayer != null && healthBarDatabase.TryGetValue(character.TargetPickedByPlayer.GameObject, out updateInfo))
            {
                updateInfo.IsFocused = true;
            }
        }

        private void CharacterAnimatorPropertyChanged(Component sender, string propertyName)
        {
            // Only the casting-animation property matters; other animator properties are ignored.
            if (propertyName == "IsCastingAnim")
            {
                CharacterAnimatorComponent characterAnimator = sender.GetComponent<CharacterAnimatorComponent>();

                HealthBarUpdateInfo updateInfo;
                if (healthBarDatabase.TryGetValue(characterAnimator.GameObject, out updateInfo) && updateInfo != null)
                {
                    if (characterAnimator.IsCastingAnim == 1)
                        updateInfo.ChannelingTime = 2;
                    else
                        updateInfo.ChannelingTime = 0;
                }
            }
        }

        /// <summary>
        /// Records which meter fired and flags the bar; meters on objects that are not registered
        /// are ignored.
        /// </summary>
        private void CharacterMeterUpdateEvent(object sender, EventArgs e)
        {
            MeterComponent meter = (MeterComponent)sender;

            HealthBarUpdateInfo updateInfo;
            if (healthBarDatabase.TryGetValue(meter.GameObject, out updateInfo))
            {
                if (updateInfo.MetersToUpdate == null)
                    updateInfo.MetersToUpdate = new HashSet<MeterComponent>();

                updateInfo.MetersToUpdate.Add(meter);
                updateInfo.NeedUpdate = true;
            }
        }

        private void OnShieldChanged(object sender, EventArgs e)
        {
            ShieldComponent shield = (ShieldComponent)sender;
            HealthBarUpdateInfo updateInfo = healthBarDatabase[shield.GameObject];
            updateInfo.ShieldAmount = shield.ShieldsHPAmount;
            updateInfo.ShieldMax = shield.ShieldsHPMax;
            updateInfo.NeedUpdate = true;
        }

        /// <summary>
        /// Takes the values from the event arguments rather than reading the shield component.
        /// </summary>
        private void OnShieldsHealthChanged(object sender, ShieldsHealthChangeEventAgrs e)
        {
            HealthBarUpdateInfo updateInfo = healthBarDatabase[((ShieldComponent)sender).GameObject];
            updateInfo.ShieldAmount = e.NewValue;
            updateInfo.ShieldMax = e.MaxValue;
            updateInfo.NeedUpdate = true;
        }

        private void OnDamageEndureChangedEvent(object sender, EventArgs e)
        {
            DamageEndureComponent damageEndure = (DamageEndureComponent)sender;
            HealthBarUpdateInfo updateInfo = healthBarDatabase[damageEndure.GameObject];
            updateInfo.DamageEnduredAmount = damageEndure.EnduredDamage;
            updateInfo.NeedUpdate = true;
        }

        private void NewPlayerAdded(IRoutedEventNode sender, PlayerEventArgs e)
        {
            if (!e.Player.IsLocalPlayer && e.Player.Character != null)
            {
                RegisterCharacter(e.Player.Character.GameObject);
            }
        }

        private void PlayerGainedXP(object sender, PlayerResourceGainEventArgs e)
        {
        }

        private void PlayerGainedGold(object sender, PlayerResourceGainEventArgs e)
        {
        }
        
        /// <summary>
        /// Adds the same CombatText instance to the attacker's list and to the target's list, each
        /// only if that object is registered. If attacker and target are the same object, the text
        /// lands twice in one list. NeedUpdate is not raised.
        /// </summary>
        internal void AddCombatText(GameObject attacker, GameObject target, CombatText combatText)
        {
            HealthBarUpdateInfo attackerUpdate;
            if (healthBarDatabase.TryGetValue(attacker, out attackerUpdate))
            {
                if (attackerUpdate.CombatTexts == null)
                    attackerUpdate.CombatTexts = new List<CombatText>();

                attackerUpdate.CombatTexts.Add(combatText);
            }

            HealthBarUpdateInfo targetUpdate;
            if (healthBarDatabase.TryGetValue(target, out targetUpdate))
            {
                if (targetUpdate.CombatTexts == null)
                    targetUpdate.CombatTexts = new List<CombatText>();

                targetUpdate.CombatTexts.Add(combatText);
            }
        }

        /// <summary>
        /// Queues free text as a CombatText of type None; an owner that is not registered is
        /// ignored.
        /// </summary>
        public void AddText (GameObject owner, string text)
        {
            HealthBarUpdateInfo healthBar;
            if (healthBarDatabase.TryGetValue(owner, out healthBar))
            {
                if (healthBar.CombatTexts == null)
                    healthBar.CombatTexts = new List<CombatText>();
                healthBar.CombatTexts.Add(new CombatText { Type = CombatTextType.None, Text = text });
            }
        }

        #region Registering Methods

        /// <summary>
        /// The object must carry an IDamageable and a BuffComponent, because both are used without
        /// a null check. The duplicate test runs before any subscription, so a repeated call for a
        /// registered object attaches no handler twice.
        /// </summary>
        public void RegisterCharacter(GameObject newCharacter)
        {
            IDamageable damageable = newCharacter.Components.OfType<IDamageable>().FirstOrDefault();

            if (healthBarDatabase.ContainsKey(damageable.GameObject))
                return;

            // A party spawner's characters register on its start, before this component's post-start:
            // the level's parameters are looked up here too until there are some.
            levelParameters ??= World.Root.GetComponent<LevelParametersComponent>(true);

            damageable.Health.DamageReceivedEvent += OnDamageReceived;
            damageable.Health.HealReceivedEvent += OnHealReceived;
            damageable.Health.HealthChangedEvent += OnHealthChanged;
            damageable.GameObject.GetComponent<BuffComponent>().BuffChangedEvent += OnBuffChanged;
            damageable.GameObject.GetComponent<BuffComponent>().OnBuffAdded += OnBuffAdded;

            HealthBarUpdateInfo healthBarUpdate = new HealthBarUpdateInfo();    
            healthBarUpdate.Damageable = damageable;
            healthBarUpdate.HealthCmp = damageable.Health;
            // Seeding with all meters means UpdateHealthBar's visibility test treats a character
            // with any meter as having meters pending.
            healthBarUpdate.MetersToUpdate = new HashSet<MeterComponent>(damageable.GameObject.GetComponentsInChildren<MeterComponent>());

            MeterComponent[] allowedMeters = damageable.GameObject.GetComponentsInChildren<MeterComponent>().ToArray();
            foreach (MeterComponent meter in allowedMeters)
            {
                meter.MeterUpdateEvent += CharacterMeterUpdateEvent;
            }

            CharacterAnimatorComponent characterAnimator;
            CharacterComponent character;
            HealthComponent healthComponent;

            // The role is copied now. Focus is recomputed over the entries already registered,
            // since this entry is not in the database yet.
            if (damageable.GameObject.TryGetComponent(out character))
            {
                character.PropertyChanged += OnCharacterPropertyChanged;
                healthBarUpdate.CharacterRole = character.Role;
                UpdateFocusedTarget(character);
            }

            if (damageable.GameObject.TryGetComponent(out healthComponent))
                healthComponent.DamageEnduredChanged += OnDamageEndureChangedEvent;

            if ((characterAnimator = damageable.GameObject.GetComponent<CharacterAnimatorComponent>()) != null)
                characterAnimator.PropertyChanged += CharacterAnimatorPropertyChanged;

            ShieldComponent shield = damageable.GameObject.GetComponent<ShieldComponent>();
            if (shield != null)
            {
                healthBarUpdate.ShieldAmount = shield.ShieldsHPAmount;
                healthBarUpdate.ShieldMax = shield.ShieldsHPMax;
                // Only the shield-health event is subscribed. The starting values are copied here
                // because no event has fired yet.
                shield.ShieldsHealthChanged += OnShieldsHealthChanged;
            }

            // Must be -1 before RegisterHealthBar, which treats -1 as needing a slot and gives a
            // boss the next one.
            healthBarUpdate.BossHealthBarIndex = -1;

            // Escort is the default. The register event fires with this type, and the level lookup
            // below may replace it and flag the entry again.
            healthBarUpdate.HealthBarType = HealthBarType.Escort;
            RegisterHealthBar(damageable.GameObject, healthBarUpdate);

            // update the new character with the proper Health Bar Type
            if (levelParameters != null)
            {
                HealthBarType type = HealthBarType.Escort;
                
                // Checked in this order, so a character in both the boss list and the player list
                // becomes Boss.
                if (levelParameters.bossCharacters.Contains(character))
                    type = HealthBarType.Boss;
                else if (levelParameters.playerCharacters.Contains(character))
                    type = HealthBarType.Champion;
                else if (levelParameters.minionWaveManager.IsMinionFromAnyWave(character.GameObject))
                    type = HealthBarType.Minion;

                UpdateHealthBarType(character.GameObject, type);

                // Registering a champion also registers the level's pending characters and empties
                // that list.
                if (type == HealthBarType.Champion)
                {
                    RegisterPendingCharacter();
                }
            }
        }

        private void SetColor(HealthBarUpdateInfo healthBar, IDamageable character)
        {
            if (World.Root.GetComponent<TopDownCameraComponent>(true).CommandCharacter != null)
            {
                HealthBarUpdateInfo updateInfo;

                if (character.Faction == null)
                {
                    healthBar.Visible = false;
                    return;
                }

                if (healthBarDatabase.TryGetValue (character.GameObject, out updateInfo))
                {
                    if (updateInfo.CharacterRole != CharacterRole.Player)
                    {
                        updateInfo.Visible = true;
                        updateInfo.NeedUpdate = true;
                    }
                }
            }
            else
            {
                healthBar.Visible = false;
            }
        }

        /// <summary>
        /// update the faction and the health bar of heros
        /// </summary>
        private void UpdateAllHealthBarFaction()
        {
            foreach (KeyValuePair<GameObject, HealthBarUpdateInfo> kvp in healthBarDatabase)
                if (kvp.Value.CharacterRole == CharacterRole.Player)
                    SetColor(kvp.Value, kvp.Value.Damageable);
        }

        /// <summary>
        /// Has no effect for an object that is not registered. The stored type lasts until the next
        /// UpdateHealthBar, which copies the health component's HealthBarType over it.
        /// </summary>
        public void UpdateHealthBarType (GameObject newCharacter, HealthBarType type)
        {

            IDamageable damageable = newCharacter.Components.OfType<IDamageable>().FirstOrDefault();
            HealthBarUpdateInfo update;
            if (healthBarDatabase.TryGetValue(damageable.GameObject, out update))
            {
                update.HealthBarType = type;
                update.NeedUpdate = true;
            }
        }

        /// <summary>
        /// The only place NeedUpdate is cleared. All entries stop being sent until a handler flags
        /// them again.
        /// </summary>
        public void NoUpdateNeeded()
        {
            foreach (var item in healthBarDatabase)
                item.Value.NeedUpdate = false;
        }

        /// <summary>
        /// Mirrors RegisterCharacter's subscriptions, then removes the entry and raises the removal
        /// event; objects that are not registered are ignored. The object must still carry its
        /// IDamageable and its BuffComponent.
        /// </summary>
        public void UnregisterCharacter(GameObject newCharacter)
        {

            IDamageable damageable = newCharacter.Components.OfType<IDamageable>().FirstOrDefault();
            HealthBarUpdateInfo healthInfo;
            if (healthBarDatabase.TryGetValue(damageable.GameObject, out healthInfo))
            {
                damageable.Health.DamageReceivedEvent -= OnDamageReceived;
                damageable.Health.HealReceivedEvent -= OnHealReceived;
                damageable.Health.HealthChangedEvent -= OnHealthChanged;
                damageable.GameObject.GetComponent<BuffComponent>().BuffChangedEvent -= OnBuffChanged;
                damageable.GameObject.GetComponent<BuffComponent>().OnBuffAdded -= OnBuffAdded;

                CharacterComponent character;
                if (damageable.GameObject.TryGetComponent(out character))
                {
                    character.PropertyChanged -= OnCharacterPropertyChanged;
                }

                HealthComponent healthComponent;
                if (damageable.GameObject.TryGetComponent(out healthComponent))
                    healthComponent.DamageEnduredChanged -= OnDamageEndureChangedEvent;

                CharacterAnimatorComponent characterAnimator = damageable.GameObject.GetComponent<CharacterAnimatorComponent>();
                if (characterAnimator != null)
                    characterAnimator.PropertyChanged -= CharacterAnimatorPropertyChanged;

                // UnregisterHealthBar removes the key again; Dictionary.Remove on a missing key
                // just returns false.
                healthBarDatabase.Remove(damageable.GameObject);
                UnregisterHealthBar(damageable.GameObject, healthInfo);

                MeterComponent[] allowedMeters = damageable.GameObject.GetComponentsInChildren<MeterComponent>().ToArray();
                foreach (MeterComponent meter in allowedMeters)
                {
                    meter.MeterUpdateEvent -= CharacterMeterUpdateEvent;
                }

                ShieldComponent shield = damageable.GameObject.GetComponent<ShieldComponent>();
                if (shield != null)
                    shield.ShieldsHealthChanged -= OnShieldsHealthChanged;
            }
        }

        /// <summary>
        /// Needs levelParameters to be set; RegisterCharacter calls this only inside its
        /// levelParameters check. RegisterCharacter's duplicate test skips pending characters that
        /// are already registered.
        /// </summary>
        public void RegisterPendingCharacter()
        {
            foreach (var character in levelParameters.pendingCharacters)
            {
                RegisterCharacter(character.GameObject);
            }

            levelParameters.pendingCharacters.Clear();
        }

        /// <summary>
        /// Stores the entry, gives a boss a slot, announces the entry and flags it. Example: bosses
        /// hold slots 0 and 1 and a new boss arrives with -1. Its own -1 is skipped, maxIndex
        /// becomes 1, and the new boss gets slot 2.
        /// </summary>
        private void RegisterHealthBar(GameObject owner, HealthBarUpdateInfo healthBar)
        {
            healthBar.IsRegistered = true;
            healthBarDatabase[owner] = healthBar;

            if (levelParameters != null && levelParameters.bossCharacters.Contains(healthBar.Damageable.GameObject.GetComponent<CharacterComponent>()))
            {
                int maxIndex = -1;
                foreach (KeyValuePair<GameObject, HealthBarUpdateInfo> kvp in healthBarDatabase)
                {
                    // This reset runs only when the incoming entry already holds a slot.
                    // RegisterCharacter always passes -1, so from there only the maximum search
                    // runs.
                    if (kvp.Value.BossHealthBarIndex == healthBar.BossHealthBarIndex && healthBar.BossHealthBarIndex != -1)
                        kvp.Value.BossHealthBarIndex = -1;

                    if (kvp.Value.BossHealthBarIndex != -1 && kvp.Value.BossHealthBarIndex > maxIndex)
                        maxIndex = kvp.Value.BossHealthBarIndex;

                }

                if (healthBar.BossHealthBarIndex == -1)
                    healthBar.BossHealthBarIndex = maxIndex + 1;
            }

            if (HealthBarRegisterEvent != null)
                HealthBarRegisterEvent(null, new HealthBarRegisterEventArgs(owner, true));

            healthBar.NeedUpdate = true;
        }

        /// <summary>
        /// After removal, the remaining slots are shifted so that the lowest becomes 0. Example:
        /// with slots 1 and 2 left, minIndex is 1 and they become 0 and 1. Removing slot 1 from 0,
        /// 1, 2 gives minIndex 0, so slots 0 and 2 stay as they are. With no boss left, nothing is
        /// shifted.
        /// </summary>
        private void UnregisterHealthBar(GameObject owner, HealthBarUpdateInfo healthBar)
        {
            healthBar.IsRegistered = false;
            healthBarDatabase.Remove(owner);

            if (levelParameters != null && levelParameters.bossCharacters.Contains(healthBar.Damageable.GameObject.GetComponent<CharacterComponent>()))
            {
                // 10 is only the start value of the minimum search; any lower slot replaces it.
                int minIndex = 10;
                foreach (KeyValuePair<GameObject, HealthBarUpdateInfo> kvp in healthBarDatabase)
                {
                    if (kvp.Value.BossHealthBarIndex != -1 && kvp.Value.BossHealthBarIndex < minIndex)
                        minIndex = kvp.Value.BossHealthBarIndex;
                }

                foreach (KeyValuePair<GameObject, HealthBarUpdateInfo> kvp in healthBarDatabase)
                {
                    if (kvp.Value.BossHealthBarIndex != -1)
                        kvp.Value.BossHealthBarIndex -= minIndex;
                }
            }

            if (HealthBarRegisterEvent != null)
                HealthBarRegisterEvent(null, new HealthBarRegisterEventArgs(owner, false));

            healthBar.NeedUpdate = true;
        }
        #endregion

        /// <summary>
        /// Sets focus without clearing others, so several entries can be focused until
        /// UpdateFocusedTarget next runs.
        /// </summary>
        public void FocusTarget(IDamageable damageable)
        {
            HealthBarUpdateInfo healthBar;
            if (healthBarDatabase.TryGetValue(damageable.GameObject, out healthBar))
            {
                healthBar.IsFocused = true;
                healthBar.NeedUpdate = true;
            }
        }

        /// <summary>
        /// Whitespace-only text is left as it is. Entries with real text are blanked and flagged,
        /// so listeners receive the empty text.
        /// </summary>
        public void RemoveDebugText()
        {
            List<HealthBarUpdateInfo> list = healthBarDatabase.Values.Where(x => x.DebugText != null && x.DebugText.Trim() != "").ToList();
            foreach (HealthBarUpdateInfo item in list)
            {
                item.DebugText = "";
                item.NeedUpdate = true;
            }
        }

        /// <summary>
        /// Removes every subscriber of both events. Afterwards UpdateHealthBar skips its send and
        /// registrations announce nothing.
        /// </summary>
        public void ClearInvocationList()
        {
            if (HealthBarInfoChangedEvent != null)
            {
                foreach (Delegate del in HealthBarInfoChangedEvent.GetInvocationList())
                {
                    HealthBarInfoChangedEvent -= (EventHandler<HealthBarInfoChangedEventArgs>)del;
                }
            }

            if (HealthBarRegisterEvent != null)
            {
                foreach (Delegate del in HealthBarRegisterEvent.GetInvocationList())
                {
                    HealthBarRegisterEvent -= (EventHandler<HealthBarRegisterEventArgs>)del;
                }
            }
        }

        /// <summary>
        /// Static, so it applies to every instance. When on, showAllies is true whatever the level
        /// setting is.
        /// </summary>
        [Debug("Gameplay")]
        public static bool ForceShowAllyHPBars { get; set; }


        #region IFastAccess
        private static bool _FastAccessInitialized = false;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        #endregion
    }

    /// <summary>
    /// Carries the live entry rather than a copy, so listeners see later handler writes to it.
    /// </summary>
    public class HealthBarInfoChangedEventArgs : EventArgs
    {
        public readonly GameObject Owner;
        public readonly HudHealthBarsComponent.HealthBarUpdateInfo UpdateInfo;
        public readonly bool HealthBarVisible;
        public readonly bool BuffIconsVisible;
        public readonly string PlayerName;


        public HealthBarInfoChangedEventArgs(GameObject owner, HudHealthBarsComponent.HealthBarUpdateInfo updateInfo, bool healthBarVisible, bool buffIconsVisible, string playerName)
        {
            this.Owner = owner;
            this.UpdateInfo = updateInfo;
            this.HealthBarVisible = healthBarVisible;
            this.BuffIconsVisible = buffIconsVisible;
            this.PlayerName = playerName;
        }
    }
}
