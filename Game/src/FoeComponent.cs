/*
 * Tracks the foes assigned to a character and turns them into a move speed boost and visual
 * effects. AddFoe and RemoveFoe maintain the foe dictionary and subscribe to each foe's element
 * changes and death; the component stays enabled only while it holds a foe. On each update
 * UpdateEnabled checks whether the character faces a close, living foe and sets the private
 * goingTowardFoe flag, which adds or removes the boost in modifiedStats and tells the stats
 * through StatModifierChanged. Foes leave on their own death, which raises FoeDeathEvent when no
 * inflictor is known, or when a MOBA kill notification names any of them.
 */
using Ixtarex.Engine;
using System.Collections.Generic;
using System.Linq;
using Vector3 = Ixtarex.Engine.Vector3;
using System;
using Ixtarex.Util;
using Ixtarex.Aspects;

namespace Game
{
    class FoeComponent : Ixtarex.Engine.Component, IStatModifier, IFastAccess
    {
        private float _minimumDistanceForMoveSpeedBoost;
        private Angle _directionAngle;
        private float _moveSpeedPercentBonus;
        private float _moveSpeedFlatBonus;
        private string _moveSpeedBoostVFXPath;
        private string _usedMoveSpeedBoostVFX;
        private string _foeVFX;
        private string _usedFoeVFX;
        private bool _useAutomaticTemplateSelectionByElement;
        private bool _useAutomaticAwakenedTemplateSelection;
        private EventHandler<FoeDeathEventArgs> _foeDeathEvent;
        private EventHandler _statModifierChanged;
        /// <summary>
        /// Each foe maps to the largest squared distance recorded by UpdateEnabled, stored
        /// truncated to int and starting at 0.
        /// </summary>
        private Dictionary<CharacterComponent, int> foes = new Dictionary<CharacterComponent, int>();
        private bool _goingTowardFoe;
        private CharacterComponent character;
        private VfxHandlerComponent vfxHandler;
        private GameplayComponent gameplay;
        private MOBAResourceDistributorComponent mobaResourceDistributor;
        /// <summary>
        /// Created in OnCreate; holds only the move speed entries the goingTowardFoe setter adds
        /// and removes.
        /// </summary>
        private Dictionary<Stats.Type, StatValue> modifiedStats;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Compared against a squared length in UpdateEnabled, so it is a squared distance: 25
        /// allows foes within 5 units.
        /// </summary>
        public float MinimumDistanceForMoveSpeedBoost { set { this._minimumDistanceForMoveSpeedBoost = value; } private get { return this._minimumDistanceForMoveSpeedBoost; } }

        /// <summary>
        /// Its Raw value goes to Math.Cos and Math.Sin, so it is read as radians; 0 faces +X on the
        /// XZ plane.
        /// </summary>
        public Angle DirectionAngle { set { this._directionAngle = value; } private get { return this._directionAngle; } }

        public float MoveSpeedPercentBonus { set { this._moveSpeedPercentBonus = value; } private get { return this._moveSpeedPercentBonus; } }

        public float MoveSpeedFlatBonus { set { this._moveSpeedFlatBonus = value; } private get { return this._moveSpeedFlatBonus; } }

        [FileName("All", "*.tx")]
        public string MoveSpeedBoostVFXPath { set { this._moveSpeedBoostVFXPath = value; } private get { return this._moveSpeedBoostVFXPath; } }

        /// <summary>
        /// The template actually played for the boost; OnStart fills it from MoveSpeedBoostVFXPath
        /// when empty.
        /// </summary>
        [PrePool(1, 5)]
        public string UsedMoveSpeedBoostVFX { get { return this._usedMoveSpeedBoostVFX; } private set { this._usedMoveSpeedBoostVFX = value; } }

        [FileName("All", "*.tx")]
        public string FoeVFX { set { this._foeVFX = value; } private get { return this._foeVFX; } }

        /// <summary>
        /// The template actually played for foes; AddFoe and CharacterPropertyChanged can replace
        /// it with a per-element or awakened template.
        /// </summary>
        [PrePool(5, 20)]
        public string UsedFoeVFX { get { return this._usedFoeVFX; } private set { this._usedFoeVFX = value; } }

        public bool UseAutomaticTemplateSelectionByElement { set { this._useAutomaticTemplateSelectionByElement = value; } private get { return this._useAutomaticTemplateSelectionByElement; } }

        public bool UseAutomaticAwakenedTemplateSelection { set { this._useAutomaticAwakenedTemplateSelection = value; } private get { return this._useAutomaticAwakenedTemplateSelection; } }

        public bool HasFoe => this.foes.Count != 0;

        public event EventHandler<FoeDeathEventArgs> FoeDeathEvent
        {
            add => this._foeDeathEvent += value;
            remove => this._foeDeathEvent -= value;
        }

        public event EventHandler StatModifierChanged
        {
            add { this._statModifierChanged = (EventHandler)Delegate.Combine(this._statModifierChanged, value); }
            remove { this._statModifierChanged = (EventHandler)Delegate.Remove(this._statModifierChanged, value); }
        }

        /// <summary>
        /// Null only before OnCreate creates the dictionary.
        /// </summary>
        System.Collections.Generic.IEnumerable<StatValue> IStatModifier.ModifiedStats
        {
            get { return this.modifiedStats != null ? this.modifiedStats.Values : null; }
        }

        private bool goingTowardFoe
        {
            set
            {
                // Acts only on a real change, so repeated calls with the same value never add the
                // bonus twice.
                bool goingTowardFoe = this._goingTowardFoe;
                this._goingTowardFoe = value;
                if (goingTowardFoe == this._goingTowardFoe)
                    return;
                if (this._goingTowardFoe)
                {
                    // Multiplicative then additive on the way in; the removal below subtracts them
                    // in the opposite order using the bonus values current at that time.
                    this.modifiedStats.DiffAdd(Stats.Type.MoveSpeed, StatValue.Multiplicative(this.MoveSpeedPercentBonus));
                    this.modifiedStats.DiffAdd(Stats.Type.MoveSpeed, StatValue.Additive(this.MoveSpeedFlatBonus));
                    if (!ReferenceEquals(this.vfxHandler, null) && !string.IsNullOrEmpty(this.MoveSpeedBoostVFXPath))
                    {
                        string templateName = !string.IsNullOrEmpty(this._usedMoveSpeedBoostVFX) ? this._usedMoveSpeedBoostVFX : this.MoveSpeedBoostVFXPath;
                        this.vfxHandler.PlayOneShot(templateName);
                    }
                }
                else
                {
                    this.modifiedStats.Subtract(Stats.Type.MoveSpeed, StatValue.Additive(this.MoveSpeedFlatBonus));
                    this.modifiedStats.Subtract(Stats.Type.MoveSpeed, StatValue.Multiplicative(this.MoveSpeedPercentBonus));
                    if (!ReferenceEquals(this.vfxHandler, null) && !string.IsNullOrEmpty(this.MoveSpeedBoostVFXPath))
                    {
                        string templateName = !string.IsNullOrEmpty(this._usedMoveSpeedBoostVFX) ? this._usedMoveSpeedBoostVFX : this.MoveSpeedBoostVFXPath;
                        this.vfxHandler.StopOneShot(templateName);
                    }
                }
                // Fired on both transitions so the stats holding this modifier recalculate.
                if (this._statModifierChanged != null)
                    this._statModifierChanged(this, new EventArgs());
            }
        }

        protected override void OnCreate()
        {
            this.modifiedStats = new Dictionary<Stats.Type, StatValue>(Game.Stats.typeComparer);
            this.gameplay = this.GetComponent<GameplayComponent>(true);
        }

        public override void OnStart()
        {
            this.character = this.GetComponent<CharacterComponent>(true);
            this.character.Stats.AddStatModifier(CalculatedStatLevel.Combat, this);
            // Listens to its own character only while the element is unset (Count), so the foe
            // effect can be re-picked once the element arrives.
            if (this.character.Element == Element.Count)
                this.character.PropertyChanged += new PropertyChangedDelegate(this.CharacterPropertyChanged);
            this.vfxHandler = this.GetComponent<VfxHandlerComponent>(false);
            // Empty used templates fall back to the configured paths, so later plays and stops use
            // one template name.
            if (string.IsNullOrEmpty(this._usedMoveSpeedBoostVFX))
                this._usedMoveSpeedBoostVFX = this.MoveSpeedBoostVFXPath;
            if (string.IsNullOrEmpty(this._usedFoeVFX))
                this._usedFoeVFX = this.FoeVFX;
            // A NeutralBoss character plays no foe effect at start.
            if (!this.character.CharacterType.HasFlag(CharacterType.NeutralBoss) && !ReferenceEquals(this.vfxHandler, null) && !string.IsNullOrEmpty(this.FoeVFX))
            {
                string templateName = !string.IsNullOrEmpty(this._usedFoeVFX) ? this._usedFoeVFX : this.FoeVFX;
                this.vfxHandler.PlayOneShot(templateName);
            }
            // Kill notifications come from a distributor on the gameplay object itself or, failing
            // that, from the first enabled one among its children; none found means no MOBA kill
            // handling.
            this.mobaResourceDistributor = this.gameplay.GetComponent<MOBAResourceDistributorComponent>(false);
            if (ReferenceEquals(this.mobaResourceDistributor, null))
            {
                IEnumerable<Component> components = this.gameplay.GameObject.GetComponentsInChildren<MOBAResourceDistributorComponent>(false);
                Func<Component, bool> predicate = item => item.Enabled;
                MOBAResourceDistributorComponent resourceDistributorComponent;
                if (components == null)
                {
                    resourceDistributorComponent = null;
                }
                else
                {
                    Component component = components.FirstOrDefault(predicate);
                    resourceDistributorComponent = component != null ? component as MOBAResourceDistributorComponent : null;
                }
                this.mobaResourceDistributor = resourceDistributorComponent;
            }
            if (this.mobaResourceDistributor != null)
                this.mobaResourceDistributor.KillNotificationEvent += new MOBAResourceDistributorComponent.KillNotificationEventDelegate(this.MOBAKill);
            // With no foes yet this disables the component right away.
            this.UpdateEnabled();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            this.UpdateEnabled();
        }

        public override void OnStop()
        {
            // Stopping disables the component, then undoes what OnStart subscribed and played.
            this.Enabled = false;
            if (this.character != null)
                this.character.PropertyChanged -= new PropertyChangedDelegate(this.CharacterPropertyChanged);
            if (!ReferenceEquals(this.vfxHandler, null))
            {
                if (!string.IsNullOrEmpty(this._usedMoveSpeedBoostVFX))
                    this.vfxHandler.StopOneShot(this._usedMoveSpeedBoostVFX);
                if (!string.IsNullOrEmpty(this._usedFoeVFX))
                {
                    this.vfxHandler.StopOneShot(this._usedFoeVFX);
                }
            }
            if (this.mobaResourceDistributor == null)
                return;
            this.mobaResourceDistributor.KillNotificationEvent -= new MOBAResourceDistributorComponent.KillNotificationEventDelegate(this.MOBAKill);
        }

        protected override void OnDestroy()
        {
            if (ReferenceEquals(this.vfxHandler, null))
                return;
            if (!string.IsNullOrEmpty(this._usedMoveSpeedBoostVFX))
                this.vfxHandler.DestroyOneShot(this._usedMoveSpeedBoostVFX);
            if (!string.IsNullOrEmpty(this._usedFoeVFX))
            {
                this.vfxHandler.DestroyOneShot(this._usedFoeVFX);
            }
        }

        [Remote(RemoteAttribute.Permission.Master)]
        public void AddFoe(GameObject newFoe)
        {
            // A non-character object is logged and not stored, though UpdateEnabled still runs.
            CharacterComponent component = newFoe.GetComponent<CharacterComponent>(true);
            if (component == null)
            {
                Log.Error(newFoe.Name + " has foe component and it is not a character.");
            }
            else
            {
                component.PropertyChanged += new PropertyChangedDelegate(this.CharacterPropertyChanged);
                component.Health.DeathEvent += new EventHandler<DamageReceivedEventArgs>(this.FoeDeath);
                // A foe whose element differs from ours may switch the foe effect to a template
                // taken from the foe's config.
                if (this.UseAutomaticTemplateSelectionByElement && component.Element != this.character.Element)
                {
                    string strA = component.Config.GetString("TEMPLATE_BY_ELEMENT");
                    // An empty TEMPLATE_BY_ELEMENT, or that literal name in any letter case, falls
                    // back to the controller's template for the foe's element; any other value
                    // gets .tx appended when missing, so fire_aura becomes fire_aura.tx.
                    if (strA == string.Empty || string.Compare(strA, "r_itecbrexo.tx", StringComparison.OrdinalIgnoreCase) == 0)
                        strA = character.ControllerData.GetElementTemplate(component.Element);
                    else if (!strA.EndsWith(".tx", StringComparison.OrdinalIgnoreCase))
                        strA += ".tx";
                    // The chosen template is stored either way but played only when FoeVFX is set.
                    if (strA != string.Empty)
                    {
                        if (!string.IsNullOrEmpty(strA))
                        {
                            this._usedFoeVFX = strA;
                        }
                        if (this.vfxHandler != null)
                        {
                            if (!string.IsNullOrEmpty(this.FoeVFX))
                            {
                                string templateName = !string.IsNullOrEmpty(this._usedFoeVFX) ? this._usedFoeVFX : this.FoeVFX;
                                this.vfxHandler.PlayOneShot(templateName);
                            }
                        }
                    }
                }
                if (this.UseAutomaticAwakenedTemplateSelection && component.Awakened)
                {
                    // An unset element (Count) indexes as Neutral. AWAKENED_TEMPLATE is a comma
                    // list indexed by the element's integer value, e.g. value 2 picks the third
                    // entry. The list needs an entry at every index used, or the indexer throws.
                    Element index = this.character.Element == Element.Count ? Element.Neutral : this.character.Element;
                    string elementTemplate = component.Config.GetString("AWAKENED_TEMPLATE").Split(',')[(int)index];
                    // That literal entry keeps the current foe effect; an empty entry keeps the
                    // used template but still replays it.
                    if (elementTemplate != "r_itecbrexo.tx")
                    {
                        if (!string.IsNullOrEmpty(elementTemplate))
                            this._usedFoeVFX = elementTemplate;
                        if (this.vfxHandler != null)
                        {
                            if (!string.IsNullOrEmpty(this.FoeVFX))
                            {
                                string templateName = !string.IsNullOrEmpty(this._usedFoeVFX) ? this._usedFoeVFX : this.FoeVFX;
                                this.vfxHandler.PlayOneShot(templateName);
                            }
                        }
                    }
                }
                // Each foe starts with a recorded distance of 0; adding a foe that is already held
                // throws from Dictionary.Add.
                this.foes.Add(component, 0);
            }
            this.UpdateEnabled();
            this.foes.DiffMaintainKeys((CharacterComponent comp) => comp.GameObject);
        }

        [Remote(RemoteAttribute.Permission.Master)]
        public void RemoveFoe(GameObject foeToRemove, bool force = false)
        {
            CharacterComponent component = foeToRemove.GetComponent<CharacterComponent>(true);
            // Removing a foe not held changes nothing in the dictionary, but the foe effect is
            // stopped in every case, even while other foes remain.
            this.foes.Remove(component);
            if (this.vfxHandler != null)
            {
                if (!string.IsNullOrEmpty(this._usedFoeVFX))
                {
                    this.vfxHandler.StopOneShot(this._usedFoeVFX);
                }
            }
            component.PropertyChanged -= new PropertyChangedDelegate(this.CharacterPropertyChanged);
            component.Health.DeathEvent -= new EventHandler<DamageReceivedEventArgs>(this.FoeDeath);
            // Clears the boost and disables the component once the last foe is gone.
            this.UpdateEnabled();
        }

        private void CharacterPropertyChanged(Ixtarex.Engine.Component sender, string propertyName)
        {
            // Reacts to the element property only, for the own character and for every foe
            // subscribed in AddFoe.
            if (!(propertyName == "element"))
                return;
            CharacterComponent characterComponent = (CharacterComponent)sender;
            // The template comes from the config and element of whichever character changed.
            string strA = characterComponent.Config.GetString("TEMPLATE_BY_ELEMENT");
            if (strA == string.Empty || string.Compare(strA, "r_itecbrexo.tx", StringComparison.OrdinalIgnoreCase) == 0)
            {
                strA = character.ControllerData.GetElementTemplate(characterComponent.Element);
            }
            else if (!strA.EndsWith(".tx", StringComparison.OrdinalIgnoreCase))
                strA += ".tx";
            // An empty template from the controller leaves the effect unchanged.
            if (strA == string.Empty)
                return;
            if (!string.IsNullOrEmpty(strA))
            {
                this._usedFoeVFX = strA;
            }
            if (this.vfxHandler != null)
            {
                if (!string.IsNullOrEmpty(this.FoeVFX))
                {
                    string templateName = !string.IsNullOrEmpty(this._usedFoeVFX) ? this._usedFoeVFX : this.FoeVFX;
                    this.vfxHandler.PlayOneShot(templateName);
                }
            }
        }

        private void MOBAKill(
          CharacterComponent deadCharacter,
          CharacterComponent killerCharacter,
          List<CharacterComponent> assistants)
        {
            // Ignored unless the dead character, the killer or an assistant is a held foe; then
            // all of them are removed, whether held or not.
            if (!this.foes.ContainsKey(deadCharacter) && (killerCharacter == null || !this.foes.ContainsKey(killerCharacter)) && !assistants.Any<CharacterComponent>(a => a != null && this.foes.ContainsKey(a)))
                return;
            ProjectileSourceComponent component = this.GetComponent<ProjectileSourceComponent>(false);
            if (deadCharacter != null)
                this.RemoveFoe(deadCharacter.GameObject, true);
            if (killerCharacter != null)
                this.RemoveFoe(killerCharacter.GameObject, true);
            // The killer, or null without one, is taken off the projectile source's ignore
            // targets.
            if (component != null)
                component.ForceRemoveIgnoreTarget(killerCharacter == null ? null : killerCharacter.GameObject);
            foreach (GameObject gameObject in assistants.Where(a => a != null).Select(a => a.GameObject))
                this.RemoveFoe(gameObject, true);
            // Ends the boost effect and destroys, not just stops, the foe effect.
            if (ReferenceEquals(this.vfxHandler, null))
                return;
            if (!string.IsNullOrEmpty(this._usedMoveSpeedBoostVFX))
                this.vfxHandler.StopOneShot(this._usedMoveSpeedBoostVFX);
            if (string.IsNullOrEmpty(this._usedFoeVFX))
                return;
            this.vfxHandler.DestroyOneShot(this._usedFoeVFX);
        }

        /// <summary>
        /// An item of that type from the pool: one given back before (ReturnToPool), or a new one.
        /// </summary>
        private T Rent<T>() where T : new()
        {
            Pool.TryGetItem(out T item);
            return item;
        }

        private void FoeDeath(object sender, DamageReceivedEventArgs e)
        {
            // The sender is the foe's HealthComponent, as subscribed in AddFoe.
            GameObject foe = ((HealthComponent)sender).GameObject;
            GameObject killer = e.Inflictor;
            List<GameObject> gameObjectList = new List<GameObject>();
            // FoeDeathEvent is raised only for a death with no inflictor, so its Killer is always
            // null and Assistants an empty list.
            if (ReferenceEquals(killer, null))
            {
                if (this._foeDeathEvent != null)
                {
                    // The args come from the pool and go back right after the handlers return, so
                    // handlers must not keep them.
                    FoeDeathEventArgs foeDeathEventArgs = this.Rent<FoeDeathEventArgs>();
                    foeDeathEventArgs.Character = this.GetComponent<CharacterComponent>(false);
                    foeDeathEventArgs.Foe = foe;
                    foeDeathEventArgs.Killer = killer;
                    foeDeathEventArgs.Assistants = gameObjectList;
                    this._foeDeathEvent(this, foeDeathEventArgs);
                    foeDeathEventArgs.ReturnToPool();
                }
                ProjectileSourceComponent component = this.GetComponent<ProjectileSourceComponent>(false);
                if (component != null)
                    component.ForceRemoveIgnoreTarget(foe);
            }
            // Every foe death, with or without inflictor, ends with the foe removed.
            this.RemoveFoe(foe);
        }

        private void UpdateEnabled()
        {
            // Enabled follows the foe count even when the boost update below is skipped.
            this.Enabled = this.HasFoe;
            bool goingTowardFoe = false;
            // Unit facing on the XZ plane: an angle of π/2 gives (0, 0, 1).
            Vector3 directionVector = new Vector3((float)System.Math.Cos(this.DirectionAngle.Raw), 0f, (float)System.Math.Sin(this.DirectionAngle.Raw));
            // Loops over a copy of the keys because the loop writes distances back into the
            // dictionary.
            foreach (CharacterComponent key in new List<CharacterComponent>(this.foes.Keys))
            {
                if (!key.CharacterType.HasFlag(CharacterType.NeutralBoss))
                {
                    Vector3 foePosition = key.Position;
                    float distanceSq = Vector3.DistanceSq(this.GameObject.WorldPosition, foePosition);
                    // Only a foe no farther than its recorded maximum is checked: the first update
                    // stores 16 over 0 and skips; a later 9 is checked.
                    if (distanceSq > this.foes[key])
                    {
                        this.foes[key] = (int)distanceSq;
                        continue;
                    }

                    if (key.Health.Amount > 0)
                    {
                        Vector3 toFoe = foePosition - this.GameObject.WorldPosition;
                        float sqrMagnitude = toFoe.LengthSq;
                        Vector3 normalized = toFoe.Normalized;
                        // Both vectors have unit length, so a squared difference below 1 means an
                        // angle under 60 degrees (2 − 2cos θ < 1) for a foe level with the
                        // character.
                        if (sqrMagnitude <= this.MinimumDistanceForMoveSpeedBoost && (directionVector - normalized).LengthSq < 1.0f)
                            goingTowardFoe = true;
                    }
                }
            }
            // The boost is left as it is without gameplay or character, or for a variant
            // character.
            if (ReferenceEquals(this.gameplay, null))
            {
                return;
            }
            if(this.character == null)
            {
                return;
            }
            if(this.character.IsVariant)
            {
                return;
            }
            else
            {
                this.goingTowardFoe = goingTowardFoe;
                return;
            }
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Writes fields directly, so setting _goingTowardFoe here adds or removes no bonus,
            // plays no effect and raises no event.
            if (!FoeComponent.__FastAccessMap.TryGetValue(new FastTokenKey(token, level), out int type))
                return;
            switch (type)
            {
                case 386:
                    this._minimumDistanceForMoveSpeedBoost = (float)value;
                    break;
                case 841:
                    this._directionAngle = (Angle)value;
                    break;
                case 1248:
                    this._moveSpeedFlatBonus = (float)value;
                    break;
                case 1462:
                    this._moveSpeedBoostVFXPath = (string)value;
                    break;
                case 1276:
                    this._usedMoveSpeedBoostVFX = (string)value;
                    break;
                case 1424:
                    this._foeVFX = (string)value;
                    break;
                case 1224:
                    this._usedFoeVFX = (string)value;
                    break;
                case 1288:
                    this._useAutomaticTemplateSelectionByElement = (bool)value;
                    break;
                case 1295:
                    this._useAutomaticAwakenedTemplateSelection = (bool)value;
                    break;
                case 1125:
                    this._foeDeathEvent = (EventHandler<FoeDeathEventArgs>)value;
                    break;
                case 1226:
                    this._statModifierChanged = (EventHandler)value;
                    break;
                case 911:
                    this._goingTowardFoe = (bool)value;
                    break;
            }
        }
    }
}
