using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using System.ComponentModel;
using System.Linq;

namespace Game
{
    /// <summary>
    /// Marks a fallen player. It can be selected and targeted but has no health.
    /// </summary>
    class ReviveTombstoneComponent : Ixtarex.Engine.Component, ITargetable, ISelectable, IFastAccess
    {
        public class TombstoneEventArgs : RoutedEventArgs
        {
            /// <summary>
            /// The tombstone the event is about.
            /// </summary>
            public ReviveTombstoneComponent Tombstone { set; get; }
        }

        #region Events

        public static readonly RoutedEvent<TombstoneEventArgs> TombstoneSpawnedEvent = new RoutedEvent<TombstoneEventArgs>();
        public static readonly RoutedEvent<TombstoneEventArgs> TombstoneUnspawnedEvent = new RoutedEvent<TombstoneEventArgs>();

        #endregion

        #region Properties

        public float HitboxRadius { private get; set; }
        
        [TemplateIgnore(true)]
        [Browsable(false)]
        public PlayerComponent Player { private get; set; }

        /// <summary>
        /// The tombstone of the local player's fallen character.
        /// </summary>
        bool IsLocallyOwned
        {
            get { return Player != null && Player.IsLocalPlayer; }
        }
        
        [TemplateIgnore(true)]
        [Browsable(false)]
        public CharacterSpawnInfo SpawnInfo { private get; set; }

        public TransformComponent Transform { get; private set; }

        public Vector3 Position { get { return GameObject.WorldPosition; } }

        // This variable must be dirty and NOT change all the time - no use outside of the automatic synchronization
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.ALWAYS_DIRTY)]
        public int DummyVariableToMakeSureTheGameObjectIsSynchronized { private get; set; }

        /// <summary>
        /// Whether a revive ability may take this tombstone (template-set).
        /// </summary>
        public bool CanBeReviven { get; set; }

        /// <summary>
        /// The kind of the fatal damage this tombstone answers to (template-set).
        /// </summary>
        public Damage.Type InflictedDamageType { get; set; }

        /// <summary>
        /// The least fatal damage this tombstone answers to (template-set).
        /// </summary>
        public float InflictedDamage { get; set; }

        /// <summary>
        /// The id of the object of the character whose revive ability took this tombstone.
        /// </summary>
        [TemplateIgnore(true)]
        [Browsable(false)]
        public int AttachedPlayerId { get; set; }

        /// <summary>
        /// True while a revive ability has this tombstone as its target.
        /// </summary>
        [TemplateIgnore(true)]
        [Browsable(false)]
        public bool IsSelected { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Brings back where this tombstone lies the character whose revive ability took it
        /// (AttachedPlayerId, cleared once used), or else the fallen player's; the reviver is the
        /// ability that finished on it.
        /// </summary>
        public void Revive(SkillComponent reviver)
        {
            CharacterComponent character = AttachedPlayerId != 0
                ? World.Root.GetComponentsInChildren<CharacterComponent>(true).FirstOrDefault(c => c.GameObject.Id == AttachedPlayerId)
                : Player?.Character;
            // The binding is used once: a later revive on this tombstone is another character's.
            AttachedPlayerId = 0;
            if (character != null)
            {
                character.ReviveCharacter(Position);
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        public override void OnStart()
        {
            base.OnStart();

            // This stays null before OnStart, and when the object has no TransformComponent.
            Transform = GameObject.GetComponent<TransformComponent>();
            RaiseEvent(TombstoneSpawnedEvent, new TombstoneEventArgs { Tombstone = this });
        }

        public override void OnStop()
        {
            base.OnStop();
            RaiseEvent(TombstoneUnspawnedEvent, new TombstoneEventArgs { Tombstone = this });
        }

        #endregion

        #region ISelectable Members

        /// <summary>
        /// A tombstone is picked on its round hit box.
        /// </summary>
        public bool IsNearlyCircular()
        {
            return true;
        }

        public float GetRadius()
        {
            return HitboxRadius;
        }

        bool ISelectable.CanBeSelectedBy(CharacterComponent character, bool mustSee)
        {
            return IsLocallyOwned;
        }

        bool ISelectable.CanBeSelected
        {
            // Only the locally owning peer can select the tombstone.
            get { return IsLocallyOwned; }
        }

        #endregion

        #region ITargetable members

        HealthComponent ITargetable.Health
        {
            // Returns null, so callers must not assume a targetable always has health.
            get { return null; }
        }

        bool ITargetable.IsDead
        {
            // Always reports alive, so the tombstone never reads as dead through this interface.
            get { return false; }
        }

        #endregion
    }
}
