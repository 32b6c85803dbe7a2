/*
 * Puts health shields and hit shields on objects on behalf of a skill, each paired with a buff
 * from the game database that bounds its life. OnStart must run first: it resolves both buffs by
 * ID, pre-pools their VFX and loads the health shield equation. Each scriptable add or remove
 * checks that its buff was found and that this instance is the server or an offline client. It
 * then calls the matching Remote method, which acts on the object's ShieldComponent and, for adds,
 * its BuffComponent. Health shields get an amount from the equation, hit shields a count of hits,
 * and any shield removal raises both removal events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Xml.Serialization;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
    [ScriptableAttribute]
    [Component("Skills/Skill Shield", false)]
    internal class SkillShieldComponent : SkillBaseEquationComponent
    {
        /// <summary>
        /// Sent with both removal events. Its properties can only be set, holding the object that
        /// lost the shield and the remaining shield value.
        /// </summary>
        public class ShieldRemovedEventArgs : SkillEventArgs
        {
            private GameObject shieldHolder;
            private float remainingShield;

            public GameObject ShieldHolder { set => shieldHolder = value; }
            public float RemainingShield { set => remainingShield = value; }
        }

        private string healthShieldBuffID;
        private BuffData healthShieldBuff;
        private int numberOfHits;
        private string hitShieldBuffID;
        private BuffData hitShieldBuff;
        /// <summary>
        /// Null when the ID matched no equation; set by InitCombatEquation.
        /// </summary>
        private GameDatabase.EquationAndMultipliers? healthShieldEquation;
        private string healthShieldEquationID;
        private float shieldAmount;
        private bool useAccuracyResistanceCheckForRemoval;
        private bool ignoreBuffBlocker;
        private GameplayComponent gameplay;
        /// <summary>
        /// Set through ShieldDuration, it is the duration given to every buff added with a shield.
        /// </summary>
        private Time eventDuration;

        /// <summary>
        /// Raised from OnShieldRemoved, the callback passed with every add, together with
        /// AnyShieldRemovedEvent.
        /// </summary>
        [ScriptableAttribute]
        public event System.EventHandler<ShieldRemovedEventArgs> ShieldRemovedEvent;
        [ScriptableAttribute]
        public event System.EventHandler<ShieldRemovedEventArgs> AnyShieldRemovedEvent;

        /// <summary>
        /// Maps each buff ID to itself to fill the Choice lists of the two buff IDs. It is null
        /// when there is no game database, and duplicate IDs would make ToDictionary throw.
        /// </summary>
        private Dictionary<string, string> BuffID_Values
        {
            get => gameDatabase?.Buffs.ToDictionary(buff => buff.Id, buff => buff.Id);
        }

        [Choice(nameof(BuffID_Values))]
        public string HealthShieldBuffID { set => healthShieldBuffID = value; }
        /// <summary>
        /// The number of hits each hit shield is given.
        /// </summary>
        public int NumberOfHits { set => numberOfHits = value; }
        [Choice(nameof(BuffID_Values))]
        public string HitShieldBuffID { set => hitShieldBuffID = value; }
        public Time ShieldDuration { set => eventDuration = value; }
        [Choice(nameof(EquationID_Values))]
        public string HealthShieldEquationID { set => healthShieldEquationID = value; }
        public float ShieldAmount { set => shieldAmount = value; }
        public bool UseAccuracyResistanceCheckForRemoval { set => useAccuracyResistanceCheckForRemoval = value; }
        public bool IgnoreBuffBlocker { set => ignoreBuffBlocker = value; }

        public override void OnStart()
        {
            base.OnStart();

            // No matching ID leaves the buff null, and every later add or remove of that kind then
            // logs an error and returns.
            healthShieldBuff = gameDatabase.Buffs.Find(buff => buff.Id == healthShieldBuffID);
            PrePoolShieldBuffVFX(healthShieldBuff);
            hitShieldBuff = gameDatabase.Buffs.Find(buff => buff.Id == hitShieldBuffID);
            PrePoolShieldBuffVFX(hitShieldBuff);
            // Loads the health shield equation into healthShieldEquation and logs when it is
            // missing.
            InitCombatEquation();

            gameplay = World.Root.GetComponent<GameplayComponent>(true);
        }

        [ScriptableAttribute]
        public void AddHealthShieldOnObject(GameObject affectedObject)
        {
            // Every add and remove checks its buff first, so a missing buff is logged on any
            // instance, even one that would then return on the role check.
            if (healthShieldBuff == null)
            {
                Log.Error($"Skill Shield - AddHealthShieldOnObject : could not find Buff {healthShieldBuffID}", "Gameplay");
                return;
            }

            // Only the server or an offline client evaluates and broadcasts; other instances
            // return silently after the buff check.
            if (!ApplicationRole.IsServerOrClientOffline)
            {
                return;
            }

            // The equation reads the object's health through the context's defender stats.
            var context = new ShieldEquationContext { Attacker = SkillOwner, EquationOwner = this };
            context.Defender = affectedObject;
            var equation = healthShieldEquation;
            // The amount is computed once here and passed as an argument, so the Remote method
            // receives the value rather than evaluating it.
            var shieldHealth = EvaluateCombatEquation(equation, context);

            BroadcastAddHealthShieldOnObject(affectedObject, shieldHealth);
        }

        /// <summary>
        /// The shield is added wherever this runs, but the buff is added only on the server or an
        /// offline client. A missing ShieldComponent or BuffComponent skips its step through the
        /// null-conditional call.
        /// </summary>
        [Remote(functionPermission: RemoteAttribute.Permission.Server, callPermission: RemoteAttribute.Permission.AnyClient)]
        public void BroadcastAddHealthShieldOnObject(GameObject affectedObject, float shieldHealth)
        {
            // The buff's VFX is shown by the object's BuffComponent as the buff is added below.
            affectedObject.GetComponent<ShieldComponent>(true)?.AddHealthShield(shieldHealth, healthShieldBuff, SkillOwner, OnShieldRemoved);
            // The shield lasts as long as its buff: the object's shields drop it when the buff goes.
            if (ApplicationRole.IsServerOrClientOffline)
                affectedObject.GetComponent<BuffComponent>(true)?.BroadcastAddBuffToInstance(healthShieldBuffID, eventDuration, SkillOwner);
        }

        [ScriptableAttribute]
        public void AddHealthShieldOnAffectedObjects(List<GameObject> affectedObjects)
        {
            // Each object goes through the full per-object checks, so a missing buff logs once per
            // object.
            foreach (var affectedObject in affectedObjects)
            {
                AddHealthShieldOnObject(affectedObject);
            }
        }

        [ScriptableAttribute]
        public void RemoveHealthShieldOnObject(GameObject affectedObject)
        {
            if (healthShieldBuff == null)
            {
                Log.Error($"Skill Shield - RemoveHealthShieldOnObject : could not find Buff {healthShieldBuffID}", "Gameplay");
                return;
            }

            if (!ApplicationRole.IsServerOrClientOffline)
            {
                return;
            }

            // Removal needs no equation; only the buff and role checks apply.
            BroadcastRemoveHealthShieldOnObject(affectedObject);
        }

        [Remote(functionPermission: RemoteAttribute.Permission.Server, callPermission: RemoteAttribute.Permission.AnyClient)]
        public void BroadcastRemoveHealthShieldOnObject(GameObject affectedObject)
        {
            var shields = affectedObject.GetComponent<ShieldComponent>(true);

            if (shields != null)
            {
                // Passes true, as every health shield removal here does, together with this
                // component's health shield buff.
                shields.RemoveShield(true, healthShieldBuff);
            }
        }

        [ScriptableAttribute]
        public void RemoveHealthShieldOnAffectedObjects(List<GameObject> affectedObjects)
        {
            foreach (var affectedObject in affectedObjects)
            {
                RemoveHealthShieldOnObject(affectedObject);
            }
        }

        /// <summary>
        /// Needs the health buff resolved even though the Remote call passes no buff.
        /// </summary>
        [ScriptableAttribute]
        public void RemoveAnyHealthShieldOnObject(GameObject affectedObject)
        {
            if (healthShieldBuff == null)
            {
                Log.Error($"Skill Shield - RemoveAnyHealthShieldOnObject : could not find Buff {healthShieldBuffID}", "Gameplay");
                return;
            }

            if (!ApplicationRole.IsServerOrClientOffline)
            {
                return;
            }

            BroadcastRemoveAnyHealthShieldOnObject(affectedObject);
        }

        [Remote(functionPermission: RemoteAttribute.Permission.Server, callPermission: RemoteAttribute.Permission.AnyClient)]
        private void BroadcastRemoveAnyHealthShieldOnObject(GameObject affectedObject)
        {
            var shields = affectedObject.GetComponent<ShieldComponent>(true);

            if (shields != null)
            {
                // Same call as BroadcastRemoveHealthShieldOnObject, with null in place of the
                // buff.
                shields.RemoveShield(true, null);
            }
        }

        [ScriptableAttribute]
        public void RemoveAnyHealthShieldOnAffectedObjects(List<GameObject> affectedObjects)
        {
            foreach (var affectedObject in affectedObjects)
            {
                RemoveAnyHealthShieldOnObject(affectedObject);
            }
        }



        [ScriptableAttribute]
        public void AddHitShieldOnObject(GameObject affectedObject)
        {
            if (hitShieldBuff == null)
            {
                Log.Error($"Skill Shield - AddHitShieldOnObject : could not find Buff {hitShieldBuffID}", "Gameplay");
                return;
            }

            if (!ApplicationRole.IsServerOrClientOffline)
            {
                return;
            }

            // A hit shield needs no equation; the number of hits comes from NumberOfHits.
            BroadcastAddHitShieldOnObject(affectedObject);
        }

        /// <summary>
        /// Mirrors the health shield broadcast with a count of hits instead of an amount, and adds
        /// the hit shield buff only on the server or an offline client.
        /// </summary>
        [Remote(functionPermission: RemoteAttribute.Permission.Server, callPermission: RemoteAttribute.Permission.AnyClient)]
        public void BroadcastAddHitShieldOnObject(GameObject affectedObject)
        {
            // The buff's VFX is shown by the object's BuffComponent as the buff is added below.
            affectedObject.GetComponent<ShieldComponent>(true)?.AddHitShield(numberOfHits, hitShieldBuff, SkillOwner, OnShieldRemoved);
            // The shield lasts as long as its buff: the object's shields drop it when the buff goes.
            if (ApplicationRole.IsServerOrClientOffline)
                affectedObject.GetComponent<BuffComponent>(true)?.BroadcastAddBuffToInstance(hitShieldBuffID, eventDuration, SkillOwner);
        }

        [ScriptableAttribute]
        public void AddHitShieldOnAffectedObjects(List<GameObject> affectedObjects)
        {
            foreach (var affectedObject in affectedObjects)
            {
                AddHitShieldOnObject(affectedObject);
            }
        }

        [ScriptableAttribute]
        public void RemoveHitShieldOnObject(GameObject affectedObject)
        {
            if (hitShieldBuff == null)
            {
                Log.Error($"Skill Shield - RemoveHitShieldOnObject : could not find Buff {hitShieldBuffID}", "Gameplay");
                return;
            }

            if (!ApplicationRole.IsServerOrClientOffline)
            {
                return;
            }

            BroadcastRemoveHitShieldOnObject(affectedObject);
        }

        [Remote(functionPermission: RemoteAttribute.Permission.Server, callPermission: RemoteAttribute.Permission.AnyClient)]
        public void BroadcastRemoveHitShieldOnObject(GameObject affectedObject)
        {
            var shields = affectedObject.GetComponent<ShieldComponent>(true);

            if (shields != null)
            {
                // Every hit shield removal here passes false, and every health shield removal
                // passes true.
                shields.RemoveShield(false, hitShieldBuff);
            }
        }

        [ScriptableAttribute]
        public void RemoveHitShieldOnAffectedObjects(List<GameObject> affectedObjects)
        {
            foreach (var affectedObject in affectedObjects)
            {
                RemoveHitShieldOnObject(affectedObject);
            }
        }

        /// <summary>
        /// Needs the hit buff resolved even though the Remote call passes null for it.
        /// </summary>
        [ScriptableAttribute]
        public void RemoveAnyHitShieldOnObject(GameObject affectedObject)
        {
            if (hitShieldBuff == null)
            {
                Log.Error($"Skill Shield - RemoveAnyHitShieldOnObject : could not find Buff {hitShieldBuffID}", "Gameplay");
                return;
            }

            if (!ApplicationRole.IsServerOrClientOffline)
            {
                return;
            }

            BroadcastRemoveAnyHitShieldOnObject(affectedObject);
        }

        [Remote(functionPermission: RemoteAttribute.Permission.Server, callPermission: RemoteAttribute.Permission.AnyClient)]
        private void BroadcastRemoveAnyHitShieldOnObject(GameObject affectedObject)
        {
            var shields = affectedObject.GetComponent<ShieldComponent>(true);

            if (shields != null)
            {
                shields.RemoveShield(false, null);
            }
        }

        [ScriptableAttribute]
        public void RemoveAnyHitShieldOnAffectedObjects(List<GameObject> affectedObjects)
        {
            foreach (var affectedObject in affectedObjects)
            {
                RemoveAnyHitShieldOnObject(affectedObject);
            }
        }

        protected override void InitCombatEquation()
        {
            // The result is nullable: both null and a value whose Equation is null count as
            // missing below.
            healthShieldEquation = gameDatabase.GetEquationAndMultipliers(healthShieldEquationID);

            if (healthShieldEquation == null || healthShieldEquation.Value.Equation == null)
            {
                // Only logs; AddHealthShieldOnObject still evaluates with whatever equation value
                // is held.
                Log.Error($"{GetType().Name} on {GameObject.Name} : no combat equation {healthShieldEquationID}", "Gameplay");
            }
        }

        /// <summary>
        /// Handed to ShieldComponent with each add. It raises the per-component event and then the
        /// any-shield event, each with a fresh args object carrying the same holder and remaining
        /// amount.
        /// </summary>
        private void OnShieldRemoved(GameObject shieldHolder, float remainingShield)
        {
            ShieldRemovedEvent?.Invoke(this, new ShieldRemovedEventArgs()
            {
                ShieldHolder = shieldHolder,
                RemainingShield = remainingShield
            });

            AnyShieldRemovedEvent?.Invoke(this, new ShieldRemovedEventArgs()
            {
                ShieldHolder = shieldHolder,
                RemainingShield = remainingShield
            });
        }

        private void PrePoolShieldBuffVFX(BuffData buffData)
        {
            // A buff not found in OnStart is skipped here; its error is logged when a shield is
            // added or removed.
            if (buffData == null)
            {
                return;
            }

            // The buff's data holds one VFX template for its whole life.
            if (buffData.VFXTemplate != null)
            {
                // The buff's pre-pool count is used both as the count now and as the maximum.
                PoolVFX(buffData.VFXTemplate, buffData.VFXNumberOfInstancesToPrePool);
            }
        }

        /// <summary>
        /// Pre-pools the template: count instances now, at most count.
        /// </summary>
        private void PoolVFX(string path, int count)
        {
            PoolHelper.PrePoolTemplate(World, path, count, count, true);
        }

        /// <summary>
        /// Ties the equation context to this component type and adds nothing to the base context.
        /// </summary>
        private class ShieldEquationContext : SkillEquationContext<SkillShieldComponent>
        {
        }

        /// <summary>
        /// The shield's step on an object is its health shield.
        /// </summary>
        protected override void ApplyEffect(GameObject affectedObject, Vector3? sourcePosition)
        {
            // Any step that applies the skill's effect therefore adds a health shield, with the
            // same buff and role checks.
            AddHealthShieldOnObject(affectedObject);
        }
    }

    /// <summary>
    /// Can be placed on methods only, once per method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal class SkillSoundMethodAttribute : Attribute
    {
        /// <summary>
        /// What a sound gets when no attribute names it: 3D, and culled at no distance.
        /// </summary>
        public static readonly SkillSoundMethodAttribute Default = new SkillSoundMethodAttribute { Is3D = true, Distance = float.PositiveInfinity };

        /// <summary>
        /// The name of the skill sound this attribute describes.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Whether the sound plays positioned in the world.
        /// </summary>
        public bool Is3D { get; set; }

        /// <summary>
        /// Beyond this distance from the listener the sound is culled.
        /// </summary>
        public float Distance { get; set; }
    }
}
