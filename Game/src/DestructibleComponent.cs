/*
 * Base for breakable world objects built on a HealthComponent. OnCreate hooks health death and
 * pre-damage events. ActivateDestructible is the break itself: it can be reached by touch contact,
 * a "OneHit" inflictor, a scripted position or a derived class. The break throws the body upward,
 * marks the object dead, toggles the configured linked objects, adds a rising tween and posts
 * destruction. When health reaches zero, OnDeath either spawns a gold chest sized by a random
 * budget, or raises DestructibleDeathEvent and spawns the destroy effect, the pick-up and a sound.
 * SetFastValue lets the engine write configured properties by numeric token.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Component = Ixtarex.Engine.Component;

namespace Game
{
    public abstract class DestructibleComponent : Component, ITargetable, ISelectable, IDamageable, Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// Payload of DestructibleDeathEvent. OnDeath fills Killer with the inflictor of the fatal
        /// damage.
        /// </summary>
        public class DestructibleDeathEventArgs : RoutedEventArgs
        {
            public readonly DestructibleComponent Destructible;
            public readonly GameObject Killer;

            public DestructibleDeathEventArgs(DestructibleComponent destructible, GameObject killer)
            {
                this.Destructible = destructible;
                this.Killer = killer;
            }
        }

        /// <summary>
        /// Tunnels down from this object.
        /// </summary>
        public static readonly RoutedEvent<DestructibleDeathEventArgs> DestructibleDeathEvent = new RoutedEvent<DestructibleDeathEventArgs>(RoutingStrategy.Tunnel);

        public Time UnspawnAfterDeathTimer { private get; set; }
        private Time AlphaTimer { set; get; }

        [Ixtarex.Util.SoundAttribute]
        public string DestroySFX { private get; set; }

        /// <summary>
        /// ActivateDestructible disables every entry. This class never adds to it, but it is
        /// protected so derived classes can fill it.
        /// </summary>
        protected List<GameObject> toShrink = new List<GameObject>();

        /// <summary>
        /// The three lists default to empty. A setter replaces the whole list, which
        /// ActivateDestructible walks once when the object breaks.
        /// </summary>
        public List<GameObject> ToEnable { set; private get; } = new List<GameObject>();
        public List<GameObject> ToDisable { set; private get; } = new List<GameObject>();
        public List<GameObject> ToDestroy { set; private get; } = new List<GameObject>();

        public bool CanOnlyBeBrokenByPlayer { set; private get; } = false;
        /// <summary>
        /// Read only in OnStart, so changing it after start adds or removes no contact handlers.
        /// </summary>
        public bool CanBeBrokenByTouch { set; private get; } = false;
        /// <summary>
        /// When true, OnDeath takes the gold-chest branch and returns before the death event,
        /// effect, pick-up and sound.
        /// </summary>
        public bool CanGiveGoldReward { set; private get; } = false;
        /// <summary>
        /// The number of gold drops this object gives when a gold-giving destructible is destroyed.
        /// </summary>
        public int NumGoldToSpawn { set; get; }

        [Ixtarex.Util.FileNameAttribute("*.tx", "*.*")]
        [PrePoolAttribute(1, 3)]
        public string PickupTemplate
        {
            set
            {
                pickupTemplateName = value;
            }
        }
        /// <summary>
        /// Write-only through PickupTemplate. This default path is used when the property is never
        /// set.
        /// </summary>
        private string pickupTemplateName = "Gameplay/Skills/SkillPickUp/SkillPickUpSpawnable";

        private PhysicsObjectComponent mainCollider;
        /// <summary>
        /// Used by GetRadius and added to the touch colliders in OnStart.
        /// </summary>
        public PhysicsObjectComponent MainCollider { set { mainCollider = value; } }
        public bool DynamicDestructible { set; protected get; } = false;


        private HealthComponent health;
        public HealthComponent Health { get { return health; } }

        [TemplateIgnoreAttribute(true)]
        [Browsable(false)]
        public TransformComponent Transform { get; private set; }

        private bool isDead = false;
        public bool IsDead { get { return isDead; } }

        public Vector3 Position { get { return GameObject.WorldPosition; } }

        /// <summary>
        /// A destructible is picked on the box of its main collider.
        /// </summary>
        public bool IsNearlyCircular()
        {
            return false;
        }

        /// <summary>
        /// Half the larger horizontal side of the main collider's box (0 without a collider).
        /// </summary>
        public float GetRadius()
        {
            // Only X and Z count. For example, a box 4 wide on X and 2 deep on Z gives max(4, 2) *
            // 0.5 = 2.
            if (mainCollider == null)
                return 0f;
            AxisBox3 box = mainCollider.LocalBoundingBox;
            return System.Math.Max(box.Max.X - box.Min.X, box.Max.Z - box.Min.Z) * 0.5f;
        }

        public bool CanBeSelectedBy(CharacterComponent character, bool mustSee)
        {
            // The character and mustSee arguments are ignored. isDead is set by
            // ActivateDestructible, not by health death, so a destructible killed through OnDeath
            // stays selectable while CanBeSelected is true.
            return CanBeSelected && !isDead;
        }

        public bool CanBeSelected { set; get; } = false;

        [ScriptableAttribute]
        public event System.EventHandler DestructibleActivatedEvent;


        #region ITargetable, ISelectable, IDamageable
        private void UpdateHealthBarVisibility()
        {
            if (GameObject.Active)
                HealthBarManagerComponent.SetHealthBarVisibility(GameObject);
        }

        /// <summary>
        /// Write-only. The value is forwarded to a HealthBarManagerComponent on this object and
        /// silently dropped when there is none.
        /// </summary>
        public Vector3 HealthBarPositionOffset
        {
            set
            {
                HealthBarManagerComponent healthBarManager = null;

                if (GameObject.TryGetComponent<HealthBarManagerComponent>(out healthBarManager))
                {
                    healthBarManager.HealthBarPositionOffset = value;
                }
            }
        }

        private FactionComponent faction;
        public FactionComponent Faction
        {
            get
            {
                return this.faction;
            }
            set
            {
                this.faction = value;
            }
        }
        #endregion

        /// <summary>
        /// Requires a HealthComponent on the object, because its events are subscribed without a
        /// null check. The cached faction is later written by ActivateDestructible without a check
        /// when CanOnlyBeBrokenByPlayer is false.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            Transform = GameObject.GetComponent<TransformComponent>();
            health = GameObject.GetComponent<HealthComponent>();
            health.DeathEvent += OnDeath;
            health.AboutToTakeDamageEvent += DestructibleAboutToBeDestroyed;
            faction = GameObject.GetComponent<FactionComponent>();
        }

        public override void OnStart()
        {
            base.OnStart();

            if (CanBeBrokenByTouch)
            {
                // Every rigid body on this object is subscribed, plus the main collider.
                var collidersList = GameObject.GetComponents<RigidBodyComponent>().ToList();

                if (mainCollider != null)
                {
                    collidersList.Add(mainCollider as RigidBodyComponent);
                }

                foreach (var hitBoxCollider in collidersList)
                {
                    // The handler acts only when the contacting body belongs to this object, so a
                    // main collider on another object never triggers it. If the main collider is
                    // also one of this object's bodies it is subscribed twice; the isDead guard
                    // makes the second call return.
                    hitBoxCollider.PhysicsContactEvent += (object sender, RigidBodyComponent.PhysicsContactEventArgs args) =>
                    {
                        if (((RigidBodyComponent)sender).GameObject == GameObject)
                        {
                            // The direction is taken from the followed main character toward this
                            // object, whatever actually touched it, so
                            // MainCharacterManagerComponent.Instance and its CharacterFollowed
                            // must exist.
                            var source = MainCharacterManagerComponent.Instance.CharacterFollowed.GameObject;

                            ActivateDestructible(GameObject.WorldPosition - source.WorldPosition);
                        }
                    };
                }
            }
        }

        public override void OnPostStart()
        {
            base.OnPostStart();

        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        public override void OnStop()
        {
            base.OnStop();

            // Removes the death handler added in OnCreate.
            health.DeathEvent -= OnDeath;
        }


        private void OnDeath(object sender, DamageReceivedEventArgs e)
        {
            if (CanGiveGoldReward)
            {
                // The path may be null; the chest is spawned only when the file is found.
                var prefabPath = GameApplication.FindDataFile("Gameplay/Keyboarded/Environment/GervisGoldChest");
                var mainAPI = World.Root.GetComponent<GameplayComponent>(true);
                var main = MainCharacterManagerComponent.Instance.CharacterFollowed.GameObject;
                const int minChestGoldBudget = 25;

                float gainedGoldBudget;
                // Default budget range 10 to 15. secondsPassed truncates World.TotalTime, for
                // example 93.8 becomes 93.
                float minBudget = 10;
                float maxBudget = 15;
                int secondsPassed = (int)World.TotalTime;

                CharacterComponent character;
                // Collects the characters of every FactionComponent on the gameplay root object.
                var characters = mainAPI.GameObject.GetComponents<FactionComponent>().SelectMany(f => f.CharactersInTheFaction).ToList();
                if (characters.Any())
                {
                    // The first character whose faction differs from the followed character's sets
                    // maxBudget to the gold for its level; the loop stops there.
                    for (int i = 0; i < characters.Count; i++)
                    {
                        character = characters[i];
                        if (character.GameObject.GetComponent<FactionComponent>().FactionData != main.GetComponent<FactionComponent>().FactionData)
                        {
                            maxBudget = Game.CharacterLevelProgressionHelper.Instance.GetGoldAtLevel(character.Stats.ZeroBasedLevel);
                            break;
                        }
                    }

                    // The gold formula is evaluated with the elapsed seconds and the current
                    // minimum, and it runs only when at least one character was found.
                    var goldWinFormula = World.Root.GetComponent<MOBADataComponent>(true).Gold;
                    minBudget = (float)goldWinFormula.Evaluate(secondsPassed, minBudget);
                }

                // Linear pick between the two bounds. For example, min 10, max 15 and a random 0.4
                // give 10 + 0.4 * 5 = 12.
                gainedGoldBudget = minBudget + (GameRandom.NonDeterministic.NextFloat * (maxBudget - minBudget));

                // Floor of 25. The 12 above becomes 25, while a pick of 35.7 stays and is
                // truncated to 35 gold on the chest.
                gainedGoldBudget = gainedGoldBudget > minChestGoldBudget ? gainedGoldBudget : minChestGoldBudget;

                if (prefabPath != null)
                {
                    var chest = LoadGameObject(prefabPath, "GoldChest");

                    if (chest != null)
                    {
                        chest.WorldPosition = GameObject.WorldPosition;
                        // The chest prefab must carry a GoldDropComponent, because it is fetched
                        // without a check.
                        chest.GetComponent<GoldDropComponent>().NumberOfGold = (int)gainedGoldBudget;
                        // Parenting to World.Root is what places the loaded object in the level.
                        chest.Parent = World.Root;
                    }
                }

                // The gold branch ends here, so gold-giving destructibles raise no
                // DestructibleDeathEvent and spawn no effect, pick-up or sound.
                return;
            }

            const string DestroyVFX = "Scenography/PrefabDestroyed";

            // Signaling the death before unspawning is important in the case of resources for example that need to be updated via a network message sent when it's actually dead early on in its rendering
            GameObject.RaiseEvent(DestructibleDeathEvent, new DestructibleDeathEventArgs(this, e.Inflictor));

            // A missing effect file gives a null path, LoadGameObject returns null and the effect
            // is skipped.
            var path = GameApplication.FindDataFile(DestroyVFX);

            var fx = LoadGameObject(path, "DestroyedFx");

            if (fx != null)
            {
                fx.WorldPosition = GameObject.WorldPosition;
                fx.Parent = World.Root;
            }

            // A destructible that gives no gold drops its pick-up (PickupTemplate) where it died.
            var pickup = LoadGameObject(GameApplication.FindDataFile(pickupTemplateName), "PickUp");

            if (pickup != null)
            {
                pickup.WorldPosition = GameObject.WorldPosition;
                pickup.Parent = World.Root;
            }

            // PlaySound reports whether it played. The test cue is used only when nothing played
            // and test sounds are enabled, which also covers an empty DestroySFX.
            bool soundSuccessfullyPlayed = false;

            if(DestroySFX != null && DestroySFX != "")
            {
                var soundPath = DestroySFX;
                soundSuccessfullyPlayed = VoxManager.PlaySound(soundPath, GameObject.WorldPosition);
            }

            if (!soundSuccessfullyPlayed && FrameworkDefinesComponent.Instance.EnableTestSounds)
            {
                var defaultSoundFallbackPrefabPath = "Sounds/Cues/TestSndFireAndForget";
                VoxManager.PlaySound(defaultSoundFallbackPrefabPath, GameObject.WorldPosition);
            }
        }

        /// <summary>
        /// One-shot: after the first successful call isDead is true and later calls return at once.
        /// </summary>
        public virtual void ActivateDestructible(Vector3 impulseDirection)
        {
            if(isDead)
            {
                return;
            }

            // X and Z are kept and Y is replaced by 2, so (3, -1, 4) becomes (3, 2, 4).
            var impulseDirectionClampedByX = new Vector3(impulseDirection.X, 2f, impulseDirection.Z);

            // Requires a RigidBodyComponent. The impulse is that vector times a random factor
            // times the body's mass.
            var physicsComponent = GameObject.GetComponent<RigidBodyComponent>();
            physicsComponent.ApplyLinearImpulse(impulseDirectionClampedByX * GameRandom.NonDeterministic.NextFloat * physicsComponent.Mass);

            // Set before the linked objects and posted destroys run, so any activation they
            // trigger returns at the guard.
            isDead = true;

            if (!CanOnlyBeBrokenByPlayer)
            {
                //Add FacionType.None so the enemies can ignore the barrel
                this.faction.FactionData = FactionType.None;
            }


            // A fresh tweener is added on each break. AnimationDestructibleComponent checks for it
            // when deciding to disable the object.
            var destroyTweenComponent = new TweenerComponent();
            GameObject.AddComponent(destroyTweenComponent);

            var path = new List<Vector3>();
            path.Add(GameObject.WorldPosition);

            // The position minus itself, so the midpoint keeps this object's X and Z and only its
            // Y is set to 14. The path rises and returns to the starting point.
            var bezierDelta = GameObject.WorldPosition - GameObject.WorldPosition;

            var bezierMiddlePoint = GameObject.WorldPosition + (bezierDelta / 2);

            bezierMiddlePoint.Y = 14f;

            path.Add(bezierMiddlePoint);

            path.Add(GameObject.WorldPosition);

            destroyTweenComponent.MoveToHeight((t) => { GameObject.WorldPosition = t; }, path, 5, GameObject.WorldPosition);
            AlphaTimer = new Time(5);

            // toShrink is processed first, then ToEnable, ToDisable and ToDestroy, so an object in
            // both ToEnable and ToDisable ends disabled.
            for (var i = 0; i < toShrink.Count; i++)
            {
                toShrink[i].Enabled = false;
            }

            for (var i = 0; i < ToEnable.Count; i++)
            {
                // This disables animations that are not supported by the network.
                var anim = ToEnable[i].GetComponent<Ixtarex.Engine.IAnimator>();
                if (anim != null)
                {
                    anim.NetworkSupport = false;
                }
                ToEnable[i].Enabled = true;
            }

            for (var i = 0; i < ToDisable.Count; i++)
            {
                ToDisable[i].Enabled = false;          
            }

            
            // Destruction is posted to World.Context, so it runs after this call. Each object is
            // passed as the state argument, so the lambda does not read the loop index.
            for (var i = 0; i < ToDestroy.Count; i++)
            {
                World.Context.Post((x) =>
                {
                    ((GameObject)x).Destroy();
                }, ToDestroy[i]);


            }

            #region Update Objectives 
            // Both destructible-objective missions are updated on every break, unconditionally.
            MissionGrantedManager.UpdateSingleMission(MultipleDestructibleObjectivesComponent.ActiveObjectiveString, false,ActiveObjectiveMission.ActiveDistructibles);
            MissionGrantedManager.UpdateSingleMission(RangedDestructibleObjectivesComponent.ActiveObjectiveString, false, ActiveObjectiveMission.ActiveDistructibles);
            #endregion
        }

        [ScriptableAttribute]
        public void ActivateDestructibleFromPosition(Ixtarex.Engine.Vector3 position)
        {
            // The direction is from the given point to this object. For example, a point at (0, 0,
            // 0) and an object at (2, 5, 1) give (2, 5, 1), which ActivateDestructible turns into
            // (2, 2, 1).
            ActivateDestructible(health.GameObject.WorldPosition - position);
        }

        private void DestructibleAboutToBeDestroyed(object sender, AboutToTakeDamageEventArgs e)
        {
            // An inflictor tagged "OneHit" breaks the object before the damage lands, along the
            // inflictor's facing (its rotation applied to Vector3.Front). The damage itself is not
            // cancelled here.
            if (e.Inflictor.TagHasObject("OneHit", new GameObjectTag("")))
            {
               ActivateDestructible(e.Inflictor.WorldRotation * Vector3.Front);
            }
        }

        /// <summary>
        /// The object of the template file, named; it is not in the level until its parent is
        /// set. Null when there is no file.
        /// </summary>
        private GameObject LoadGameObject(string path, string name)
        {
            if (path == null)
                return null;

            TObject template;
            // The stream is disposed once the template is read. A non-null path to a missing file
            // makes File.OpenRead throw.
            using (var stream = System.IO.File.OpenRead(path))
                template = World.ReadTemplate(stream, path);
            // Instantiated with no parent, so callers must set Parent for the object to enter the
            // level.
            GameObject gameObject = World.Instantiate(template, null);
            gameObject.Name = name;
            return gameObject;
        }

        #region FastAccess
        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Each token writes one property through its setter; unknown tokens are ignored. The cast
        /// must match the boxed type exactly, for example a boxed double sent for a float throws
        /// InvalidCastException.
        /// </summary>
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                case 19813:
                    {
                        UnspawnAfterDeathTimer = (Ixtarex.Engine.Time)value;
                        break;
                    }
                case 48703:
                    {
                        AlphaTimer = (Ixtarex.Engine.Time)value;
                        break;
                    }
                case 61323:
                    {
                        DestroySFX = (string)value;
                        break;
                    }
                case 63931:
                    {
                        ToEnable = (System.Collections.Generic.List<Ixtarex.Engine.GameObject>)value;
                        break;
                    }
                case 26802:
                    {
                        ToDisable = (System.Collections.Generic.List<Ixtarex.Engine.GameObject>)value;
                        break;
                    }
                case 53704:
                    {
                        ToDestroy = (System.Collections.Generic.List<Ixtarex.Engine.GameObject>)value;
                        break;
                    }
                case 24781:
                    {
                        CanOnlyBeBrokenByPlayer = (bool)value;
                        break;
                    }
                case 42975:
                    {
                        CanBeBrokenByTouch = (bool)value;
                        break;
                    }
                case 1629:
                    {
                        CanGiveGoldReward = (bool)value;
                        break;
                    }
                case 48768:
                    {
                        // Goes through the write-only setter into pickupTemplateName.
                        PickupTemplate = (string)value;
                        break;
                    }
                case 20141:
                    {
                        MainCollider = (Ixtarex.Engine.PhysicsObjectComponent)value;
                        break;
                    }
                case 21103:
                    {
                        DynamicDestructible = (bool)value;
                        break;
                    }
                case 19886:
                    {
                        CanBeSelected = (bool)value;
                        break;
                    }
            }
        }
        #endregion
    }
}
