using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;
using Game.Util;
using Ixtarex.Engine.UI.Diagnostics;

namespace Game
{
    /// <summary>
    /// Tracks the timed buffs on one character. Each buff asset maps to every live instance of it,
    /// with immunities kept separately and state sent to other peers through the Remote methods.
    /// </summary>
    [Component("Character/Buff")]
    public class BuffComponent : Component, IStatModifier, IRecyclableCharacterComponent, IFastAccess
    {
        /// <summary>
        /// Payload for the added and removed events. Affecter is the object that applied the buff;
        /// the two flags separate forced removals and refresh-driven adds from ordinary ones.
        /// </summary>
        public class BuffEventArgs : EventArgs
        {
            public BuffData Buff;
            public GameObject Affecter;
            public bool ForcedRemoval;
            public bool AddedByRefresh;
            /// <summary>
            /// The character the buff was added to or removed from (null for a faction's shared buff).
            /// </summary>
            public CharacterComponent Character;
        }

        private bool spawnBuffVFX;

        /// <summary>
        /// Determines whether spawn vfx when buff is added
        /// </summary>
        public bool SpawnBuffVFX { set { NetworkCallersChecker.Assert(); spawnBuffVFX = value; } }

        /// <summary>
        /// Each buff asset maps to all of its live instances, so one buff can be stacked several
        /// times on the same character.
        /// </summary>
        private Dictionary<BuffData, List<BuffInstance>> buffs;

        private Dictionary<BuffData, List<BuffInstance>> futureBuffs;

        /// <summary>
        /// Buffs are a key-value pairs of the scriptable object with the buff information and a list of all the instances of this buff.
        /// </summary>
        [TemplateIgnore(true)]
        public Dictionary<BuffData, List<BuffInstance>> Buffs { get { return buffs; } private set { NetworkCallersChecker.Assert(); buffs = value; } }

        /// <summary>
        /// Whether one of the character's buffs has an icon to show.
        /// </summary>
        public bool HasBuffsWithIcon
        {
            get { return buffs.Keys.Any(buff => !string.IsNullOrEmpty(buff.Icon)); }
        }

        /// <summary>
        /// List here is so that changes in Buffs can be cumulated
        /// </summary>
        [TemplateIgnore(true)]
        internal Dictionary<BuffData, List<BuffInstance>> FutureBuffs { set { NetworkCallersChecker.Assert(); futureBuffs = value; } }

        /// <summary>
        /// Dictionarry for VFX forecfull deactivation of VFX when a champion dies
        /// </summary>
        private Dictionary<BuffData, GameObject> buffVFXs;

        /// <summary>
        /// Static, so every BuffComponent shares the same debug buff choice.
        /// </summary>
        private static string debugBuffToApply;

        private List<string> defaultImmunities;

        private ImmunityPreset immunityPreset;

        private HashSet<BuffData> immunities;

        private BuffType forcedImmunity;

        private HashSet<Tuple<BuffData, GameObject>> frameBuffAndApplierImmunities;

        private CharacterComponent character;

        private StatsComponent stats;

        private VfxHandlerComponent vfxHandler;

        private GameDatabase gameDatabase;

        private GameplayComponent gameplayCmp;

        private Game.Util.ApplicationRole applicationRole;

        private bool blockVFXInteractions;

        private EventHandler<BuffEventArgs> onBuffAdded;

        private EventHandler<BuffEventArgs> onBuffRemoved;

        private EventHandler onBuffResisted;

        private EventHandler buffChanged;

        /// <summary>
        /// Packed per-buff state exchanged through BroadcastBuffsPackedState and
        /// SetBuffPackedState.
        /// </summary>
        private byte[] _buffsActiveState;

        /// <summary>
        /// Read by OnUpdate: while true, the next update runs one pass over all buffs and then
        /// clears the flag.
        /// </summary>
        private bool enumerating;

        private EventHandler statModifierChanged;

        /// <summary>
        /// Static debug toggle shared by every character.
        /// </summary>
        private static bool showAllyBuffVFXs;

        /// <summary>
        /// Named by the Choice attribute on DefaultImmunities and built fresh on every read. It
        /// returns null when there is no database, but an empty map when the database has no buff
        /// array.
        /// </summary>
        private Dictionary<string, string> BuffIDs_Values
        {
            get
            {
                if (gameDatabase == null)
                    return null;

                Dictionary<string, string> retVal = new Dictionary<string, string>();
                var buffsArray = gameDatabase.Buffs;
                if (buffsArray == null)
                    return retVal;

                foreach (var b in buffsArray)
                {
                    // Null entries are logged and skipped. A duplicate asset name makes
                    // Dictionary.Add throw, so buff asset names must be unique.
                    if (b != null)
                        retVal.Add(b.Id, b.Id);
                    else
                        Log.Warning("Buff is null in GameDatabase, at the moment " + World.TotalTime.ToString(), "Scripts");
                }

                return retVal;
            }
        }

        /// <summary>
        /// Named by the DebugMethodParam on SetBuffToApply. It lists only buffs flagged for editor
        /// testing and is never null, only empty.
        /// </summary>
        public static Dictionary<string, object> MobaBuffIDs_Values
        {
            get
            {
                var retVal = new Dictionary<string, object>();
                var gameDB = GameDatabase.Instance;
                if (gameDB != null)
                {
                    var buffsArray = gameDB.Buffs;
                    if (buffsArray != null)
                    {
                        foreach (BuffData b in buffsArray)
                        {
                            // Dictionary.Add throws on a repeated name here as well.
                            if (b != null && b.AllowInEditorTest)
                                retVal.Add(b.Id, b);
                        }
                    }
                }
                return retVal;
            }
        }

        /// <summary>
        /// Use the game editor debug to add a buff to your character without waiting for the cooldown.
        /// Use UpdateDebugger to start and pause the game to see the result of your change. 
        /// </summary>
        [Debug("Gameplay")]
        public static void SetBuffToApply([DebugMethodParam("MobaBuffIDs_Values")] string buffId)
        {
            NetworkCallersChecker.Assert();
        }

        public static string DebugBuffToApply { set { NetworkCallersChecker.Assert(); debugBuffToApply = value; } }

        /// <summary>
        /// List of buffs that this champion will be immune to at the beginning of the game. Usually this is set by the amplifier/diminisher but in certain game modes or for certain type of asset this may be necessary.
        /// </summary>
        [Choice("BuffIDs_Values")]
        public List<string> DefaultImmunities
        {
            set
            {
                NetworkCallersChecker.Assert();
            }
        }

        /// <summary>
        /// What immunities should the character start have at the beginning of the battle
        /// </summary>
        internal ImmunityPreset ImmunityPreset

        {
            set
            {
                NetworkCallersChecker.Assert();
            }
        }

        /// <summary>
        /// For debugging purposes, or you can force this if there are special cases. If set to something
        /// different than None, the character will be immune to those buffs.
        /// </summary>
        [TemplateIgnore(true)]
        public BuffType ForcedImmunity { set { NetworkCallersChecker.Assert(); forcedImmunity = value; } }

        [TemplateIgnore(true)]
        public Game.Util.ApplicationRole ApplicationRole { 
            get
            {
                return applicationRole;
            }
            private set
            {
                NetworkCallersChecker.Assert();
            } 
        }

        public event EventHandler<BuffEventArgs> OnBuffAdded { add{ NetworkCallersChecker.Assert(); onBuffAdded += value; } remove{ NetworkCallersChecker.Assert(); onBuffAdded -= value; } }
        public event EventHandler<BuffEventArgs> OnBuffRemoved { add{ NetworkCallersChecker.Assert(); onBuffRemoved += value; } remove{ NetworkCallersChecker.Assert(); onBuffRemoved -= value; } }
        public event EventHandler OnBuffResisted { add{ NetworkCallersChecker.Assert(); onBuffResisted += value; } remove{ NetworkCallersChecker.Assert(); onBuffResisted -= value; } }

        /// <summary>
        /// Set by the HUD once it has sent these buffs to their health bar.
        /// </summary>
        internal bool Updated { get; set; }

        public event EventHandler BuffChangedEvent { add{ NetworkCallersChecker.Assert(); buffChanged += value; } remove{ NetworkCallersChecker.Assert(); buffChanged -= value; } }

        /// <summary>
        /// Returns the internal array itself, not a copy, so writing into it changes this
        /// component's state.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public byte[] BuffsActiveState { get { return _buffsActiveState;  } }

        protected override void OnCreate()
        {
            base.OnCreate();

            character = GameObject.GetComponent<CharacterComponent>();
            stats = GameObject.GetComponent<StatsComponent>();
            vfxHandler = GameObject.GetComponent<VfxHandlerComponent>();
            buffs = new Dictionary<BuffData, List<BuffInstance>>();
        }

        public override void OnStart()
        {
            base.OnStart();
            applicationRole = new Game.Util.ApplicationRole(World);
            // Cleanup is also called from OnStop, so it can run from both the stop path and the
            // destroy path.
            Destroying += component => Cleanup();
            // Matched by the unsubscribe in OnStop. Without it, a stopped component would still
            // receive death events.
            character.Health.DeathEvent += OnDeath;
            // What the buffs change in the character's stats holds in combat.
            stats?.AddStatModifier(CalculatedStatLevel.Combat, this);
        }

        public override void OnUpdate()
        {
            // The pass runs only when requested and clears the flag afterwards, so it runs once
            // per request, not every frame.
            if (enumerating)
            {
                // Both the dictionary and each list are copied first, so Update calls may add or
                // remove buffs without breaking the enumeration.
                foreach (var entry in Buffs.ToArray())
                {
                    foreach (var instance in entry.Value.ToArray())
                    {
                        // While the flag is still set, only non-remote instances are updated.
                        if (enumerating)
                        {
                            if (!instance.IsRemote)
                                instance.Update(World.DeltaTime);
                        }
                        else
                        {
                            // If the flag was cleared during this pass, an instance runs only if
                            // it is still in its live list, so instances removed earlier in the
                            // pass are skipped. Remote instances are not filtered on this path.
                            if (entry.Value.Contains(instance))
                                instance.Update(World.DeltaTime);
                        }
                    }
                }
                enumerating = false;

                // The instances whose time ran out expire; the next update runs a pass while buffs remain.
                foreach (var entry in Buffs.ToArray())
                {
                    foreach (var instance in entry.Value.ToArray())
                    {
                        if (instance.RemainingTime.HasValue && instance.RemainingTime.Value <= 0f)
                            RemoveBuffInstance(entry.Key, instance, entry.Value, null, true, false);
                    }
                }
                enumerating = Buffs.Count > 0;
            }
        }

        public override void OnStop()
        {
            base.OnStop();
            // Cleanup runs before the death handler is unhooked.
            Cleanup();
            character.Health.DeathEvent -= OnDeath;
            stats?.RemoveStatModifier(CalculatedStatLevel.Combat, this);
        }

        private void Cleanup()
        {
            NetworkCallersChecker.Assert();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Reliable delivery, so every peer receives the buff snapshot.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Authority, RemoteAttribute.Permission.Server, reliable: true)]
        public void BroadcastCurrentBuffs(Dictionary<BuffData, List<BuffInstance>> buffs = null)
        {
            NetworkCallersChecker.Assert();
        }

        [Remote(RemoteAttribute.Permission.Authority, RemoteAttribute.Permission.Server, reliable: true)]
        public void BroadcastAddBuffToInstance(string buffId, Time? duration, GameObject affecter)
        {
            NetworkCallersChecker.Assert();
            // The buff of that id in the game database, for the given time (its default one when none is given).
            BuffData buff = GameApplication.Instance.GameDefinition.GetComponent<GameDatabase>(true)?.Buffs.Find(bd => bd.Id == buffId);
            if (buff == null)
                return;
            List<BuffInstance> instances;
            if (!buffs.TryGetValue(buff, out instances))
                buffs[buff] = instances = new List<BuffInstance>();
            Time? time = duration ?? (buff.DefaultDuration.HasValue ? (Time?)buff.DefaultDuration.Value : null);
            AddBuffInstance(buff, new BuffInstance(World.TotalTime, time, affecter) { RemainingTime = time }, instances, affecter);
        }

        private void AddBuffInstance(BuffData buff, BuffInstance newInstance, List<BuffInstance> instances, GameObject affecter, bool refresh = false)
        {
            NetworkCallersChecker.Assert();
            // A buff that doesn't stack is renewed; one that stacks adds an instance, the oldest
            // making room once it has its maximum number of stacks.
            if (instances.Count > 0 && (!buff.Stackable || (buff.MaximumNumberOfStacks.HasValue && instances.Count >= buff.MaximumNumberOfStacks.Value)))
                RemoveBuffInstance(buff, instances[0], instances, null, false, false);
            if (!buffs.ContainsKey(buff))
                buffs[buff] = instances;
            instances.Add(newInstance);
            enumerating = true;
            onBuffAdded?.Invoke(this, new BuffEventArgs { Buff = buff, Affecter = affecter, AddedByRefresh = refresh, Character = character });
            affecter?.GetComponent<CharacterComponent>()?.BuffAppliedByCharacterWasAdded(buff);
            buffChanged?.Invoke(this, EventArgs.Empty);
            statModifierChanged?.Invoke(this, EventArgs.Empty);
        }

        [Remote(RemoteAttribute.Permission.Authority, RemoteAttribute.Permission.Server, reliable: true)]
        public void BroadcastRemoveBuffToInstance(string buffId, int numberOfInstancesToRemove = -1, GameObject affecter = null, GameObject remover = null)
        {
            NetworkCallersChecker.Assert();
            // That many instances of the buff (all with -1), of that affecter's only when one is given.
            foreach (var entry in Buffs.Where(e => e.Key.Id == buffId).ToArray())
            {
                foreach (var instance in entry.Value.Where(i => affecter == null || i.Affecter == affecter).Take(numberOfInstancesToRemove < 0 ? int.MaxValue : numberOfInstancesToRemove).ToArray())
                    RemoveBuffInstance(entry.Key, instance, entry.Value, remover);
            }
        }

        /// <summary>
        /// The buffs the character has, one entry a buff.
        /// </summary>
        public List<BuffData> GetBuffs()
        {
            return Buffs.Keys.ToList();
        }

        /// <summary>
        /// The buffs the character has of that kind, one entry a buff.
        /// </summary>
        public List<BuffData> GetBuffs(BuffType type)
        {
            return Buffs.Keys.Where(b => (b.Type & type) != 0).ToList();
        }

        /// <summary>
        /// Whether the character has a buff of that kind.
        /// </summary>
        public bool HasBuff(BuffType type)
        {
            return Buffs.Keys.Any(b => (b.Type & type) != 0);
        }

        /// <summary>
        /// How many instances of the buffs of that kind the character has (its stacks).
        /// </summary>
        public int StackCountOf(BuffType type)
        {
            return Buffs.Where(entry => (entry.Key.Type & type) != 0).Sum(entry => entry.Value.Count);
        }

        /// <summary>
        /// Gives the character the game's first buff of that kind, for its default time.
        /// </summary>
        public void ApplyBuff(BuffType type, GameObject affecter)
        {
            BuffData buff = GameApplication.Instance.GameDefinition.GetComponent<GameDatabase>(true)?.Buffs.Find(b => (b.Type & type) != 0);
            if (buff != null)
                BroadcastAddBuffToInstance(buff.Id, null, affecter);
        }

        /// <summary>
        /// Removes every instance of the buffs of that kind the character has.
        /// </summary>
        public void RemoveBuff(BuffType type)
        {
            foreach (var buff in GetBuffs(type))
                BroadcastRemoveBuffToInstance(buff.Id);
        }

        /// <summary>
        /// Removes every instance of the debuffs the character has.
        /// </summary>
        public void RemoveDebuffs()
        {
            NetworkCallersChecker.Assert();
            foreach (var buff in Buffs.Keys.Where(b => b.IsDebuff).ToArray())
                BroadcastRemoveBuffToInstance(buff.Id);
        }

        /// <summary>
        /// Both sendEvent and forcedRemoval default to true, so callers must pass false explicitly
        /// to remove a buff quietly or as a normal expiry.
        /// </summary>
        private void RemoveBuffInstance(BuffData buff, BuffInstance instanceToRemove, List<BuffInstance> instances, GameObject remover = null, bool sendEvent = true, bool forcedRemoval = true)
        {
            NetworkCallersChecker.Assert();
            if (!instances.Remove(instanceToRemove))
                return;
            if (instances.Count == 0)
                buffs.Remove(buff);
            instanceToRemove.OnRemove?.Invoke(GameObject, buff);
            if (sendEvent)
            {
                onBuffRemoved?.Invoke(this, new BuffEventArgs { Buff = buff, Affecter = instanceToRemove.Affecter, ForcedRemoval = forcedRemoval, Character = character });
                instanceToRemove.Affecter?.GetComponent<CharacterComponent>()?.BuffAppliedByCharacterWasRemoved(buff);
            }
            buffChanged?.Invoke(this, EventArgs.Empty);
            statModifierChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Remove the specified number of buffs with the smallest remaining time, return the longest remaining time from the removed buffs
        /// </summary>
        internal void RemoveBuffsWithSmallestTimeRemaining(BuffData buff, int numberOfBuffsToRemove, GameObject remover, out Time remainingTime)
        {
            remainingTime = Time.Zero;
            NetworkCallersChecker.Assert();
        }

        /// <summary>
        /// Give a buff to the controller of this character. Do this sparingly.
        /// </summary>
        internal void AddImmunity(BuffData buff)
        {
            NetworkCallersChecker.Assert();
        }

        /// <summary>
        /// Remove an immunity (given with AddImmunity). Do this sparingly.
        /// </summary>
        internal void RemoveImmunity(BuffData buff)
        {
            NetworkCallersChecker.Assert();
        }

        /// <summary>
        /// This adds a buff which is handled like any other but it can be cumulated in futureBuffs so that the changes do not apply immediately.
        /// </summary>
        /// <param name="buff"></param>
        internal void AddFutureBuff(BuffData buff)
        {
            NetworkCallersChecker.Assert();
        }

        internal void RemoveFutureBuff(BuffData buff)
        {
            NetworkCallersChecker.Assert();
        }

        /// <summary>
        /// Called by any SpecialBuff that can be resisted by the cc reduction when they apply. Send resist buff event.
        /// </summary>
        public void NotifyBuffResisted(BuffData buffData, GameObject applier)
        {
            NetworkCallersChecker.Assert();
        }

        private void AddFrameImmunity(BuffData buff, GameObject affecter)
        {
            NetworkCallersChecker.Assert();
        }

        public event EventHandler StatModifierChanged { add{ NetworkCallersChecker.Assert(); statModifierChanged += value; } remove{ NetworkCallersChecker.Assert(); statModifierChanged -= value; } }

        /// <summary>
        /// What the buffs on the character change in its stats: each instance of a buff gives its
        /// buff's affected stats.
        /// </summary>
        IEnumerable<StatValue> IStatModifier.ModifiedStats
        {
            get { return buffs.SelectMany(entry => entry.Value.SelectMany(instance => entry.Key.AffectedStats ?? Enumerable.Empty<StatValue>())); }
        }

        private void OnBuffChanged(bool? changesStats = null)
        {
            NetworkCallersChecker.Assert();
        }

        private void OnDeath(object sender, DamageReceivedEventArgs e)
        {
            NetworkCallersChecker.Assert();
        }

        public void GetBuffsPackedState()
        {
            NetworkCallersChecker.Assert();
        }

        [Remote(RemoteAttribute.Permission.Authority, RemoteAttribute.Permission.Server, reliable: true)]
        public void BroadcastBuffsPackedState(byte[] newStates)
        {
            NetworkCallersChecker.Assert();
        }

        public void SetBuffPackedState(byte[] newStates)
        {
            NetworkCallersChecker.Assert();
        }

        private void UpdateEnabled()
        {
            NetworkCallersChecker.Assert();
        }

        void IRecyclableCharacterComponent.FinishInitialize()
        {
            NetworkCallersChecker.Assert();
        }

        void IRecyclableCharacterComponent.Cleanup()
        {
            NetworkCallersChecker.Assert();
        }

        [Debug("Visual")]
        public static bool ShowAllyBuffVFXs { set { NetworkCallersChecker.Assert(); showAllyBuffVFXs = value; } }

        [Verb("Stun")]
        public void Debug_Stun()
        {
            character.CharacterMode = CharacterMode.Stunned;
        }

        public void ClearInvocationList()
        {
            NetworkCallersChecker.Assert();
        }
    }
}
