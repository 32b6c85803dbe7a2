using System;
using System.Collections.Generic;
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
        private GameDatabase.EquationAndMultipliers healthShieldEquation;
        private string healthShieldEquationID;
        private float shieldAmount;
        private bool useAccuracyResistanceCheckForRemoval;
        private bool ignoreBuffBlocker;
        private GameplayComponent gameplay;

        [ScriptableAttribute]
        public event System.EventHandler<ShieldRemovedEventArgs> ShieldRemovedEvent;
        [ScriptableAttribute]
        public event System.EventHandler<ShieldRemovedEventArgs> AnyShieldRemovedEvent;

        private Dictionary<string, string> BuffID_Values
        {
            get => Managers.Get<ManagerGameDatabase>().GetBuffs;
        }

        [Choice(nameof(BuffID_Values))]
        public string HealthShieldBuffID { set => healthShieldBuffID = value; }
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

            healthShieldBuff = Managers.Get<ManagerGameDatabase>().GetBuffData(healthShieldBuffID);
            PrePoolShieldBuffVFX(healthShieldBuff);
            hitShieldBuff = Managers.Get<ManagerGameDatabase>().GetBuffData(hitShieldBuffID);
            PrePoolShieldBuffVFX(hitShieldBuff);
            InitCombatEquation();

            gameplay = Managers.Get<GameplayComponent>();
        }

        [ScriptableAttribute]
        public void AddHealthShieldOnObject(GameObject affectedObject)
        {
            if (healthShieldBuff == null)
            {
                Log.Error($"Skill Shield - AddHealthShieldOnObject : could not find Buff {healthShieldBuffID}", "Gameplay");
                return;
            }

            if (!isAuthority())
            {
                return;
            }

            var context = (ShieldEquationContext)ReplicateEquationContexts[0];
            var damagableComponent = affectedObject.GetComponent<Combat.DamageableComponent>();
            context.ActiveHealth = damagableComponent.maxHealth;
            context.DamageableComponent = damagableComponent;
            var equation = EquationIDToMultiplierEquations[healthShieldEquationID].Equation;
            var shieldHealth = equation(context);

            BroadcastAddHealthShieldOnObject(affectedObject, shieldHealth);
        }

        [Remote(callee: RemoteAttribute.Permission.Server, caller: RemoteAttribute.Permission.Client)]
        public void BroadcastAddHealthShieldOnObject(GameObject affectedObject, float shieldHealth)
        {
            PlayAndAppendVFXToBuffVFX(BuffVFXComponent.BuffCategory.Other, BuffVFXComponent.BuffVFXType.Normal, BuffVFXComponent.BuffVFXTransitionState.Activate, healthShieldBuff, affectedObject, ignoreBuffBlocker);
            var healthShield = BuffDatabase.AddHealthShield(affectedObject.BuffManager, gameplay.CurrentUpdateTime, healthShieldBuffID);
            healthShield.SetTotalHealth(shieldHealth);
            healthShield.TimeEnd = gameplay.CurrentUpdateTime + eventDuration;
            healthShield.EventOnShieldRemoved += OnShieldRemoved;
        }

        [ScriptableAttribute]
        public void AddHealthShieldOnAffectedObjects(List<GameObject> affectedObjects)
        {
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

            if (!isAuthority())
            {
                return;
            }

            BroadcastRemoveHealthShieldOnObject(affectedObject);
        }

        [Remote(callee: RemoteAttribute.Permission.Server, caller: RemoteAttribute.Permission.Client)]
        public void BroadcastRemoveHealthShieldOnObject(GameObject affectedObject)
        {
            var healthShield = BuffDatabase.GetHealthShield(affectedObject.BuffManager, healthShieldBuffID);

            if (healthShield != null && healthShield.IsVisible())
            {
                BuffDatabase.RemoveHealthShield(healthShield);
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

        [ScriptableAttribute]
        public void RemoveAnyHealthShieldOnObject(GameObject affectedObject)
        {
            if (healthShieldBuff == null)
            {
                Log.Error($"Skill Shield - RemoveAnyHealthShieldOnObject : could not find Buff {healthShieldBuffID}", "Gameplay");
                return;
            }

            if (!isAuthority())
            {
                return;
            }

            BroadcastRemoveAnyHealthShieldOnObject(affectedObject);
        }

        [Remote(callee: RemoteAttribute.Permission.Server, caller: RemoteAttribute.Permission.Client)]
        private void BroadcastRemoveAnyHealthShieldOnObject(GameObject affectedObject)
        {
            var healthShield = BuffDatabase.GetAnyHealthShield(affectedObject.BuffManager);

            if (healthShield != null)
            {
                BuffDatabase.RemoveHealthShield(healthShield);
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

            if (!isAuthority())
            {
                return;
            }

            BroadcastAddHitShieldOnObject(affectedObject);
        }

        [Remote(callee: RemoteAttribute.Permission.Server, caller: RemoteAttribute.Permission.Client)]
        public void BroadcastAddHitShieldOnObject(GameObject affectedObject)
        {
            PlayAndAppendVFXToBuffVFX(BuffVFXComponent.BuffCategory.Other, BuffVFXComponent.BuffVFXType.Normal, BuffVFXComponent.BuffVFXTransitionState.Activate, hitShieldBuff, affectedObject, ignoreBuffBlocker);
            var hitShield = BuffDatabase.AddHitShield(affectedObject.BuffManager, gameplay.CurrentUpdateTime, hitShieldBuffID);
            hitShield.AddTotalHit(numberOfHits);
            hitShield.TimeEnd = gameplay.CurrentUpdateTime + eventDuration;
            hitShield.EventOnShieldRemoved += OnShieldRemoved;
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

            if (!isAuthority())
            {
                return;
            }

            BroadcastRemoveHitShieldOnObject(affectedObject);
        }

        [Remote(callee: RemoteAttribute.Permission.Server, caller: RemoteAttribute.Permission.Client)]
        public void BroadcastRemoveHitShieldOnObject(GameObject affectedObject)
        {
            var hitShield = BuffDatabase.GetHitShield(affectedObject.BuffManager, hitShieldBuffID);

            if (hitShield != null && hitShield.IsVisible())
            {
                BuffDatabase.RemoveHitShield(hitShield);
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

        [ScriptableAttribute]
        public void RemoveAnyHitShieldOnObject(GameObject affectedObject)
        {
            if (hitShieldBuff == null)
            {
                Log.Error($"Skill Shield - RemoveAnyHitShieldOnObject : could not find Buff {hitShieldBuffID}", "Gameplay");
                return;
            }

            if (!isAuthority())
            {
                return;
            }

            BroadcastRemoveAnyHitShieldOnObject(affectedObject);
        }

        [Remote(callee: RemoteAttribute.Permission.Server, caller: RemoteAttribute.Permission.Client)]
        private void BroadcastRemoveAnyHitShieldOnObject(GameObject affectedObject)
        {
            var hitShield = BuffDatabase.GetAnyHitShield(affectedObject.BuffManager);

            if (hitShield != null)
            {
                BuffDatabase.RemoveHitShield(hitShield);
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
            healthShieldEquation = EquationIDToMultiplierEquations[healthShieldEquationID];
            ReplicateEquationContexts.Add(new ShieldEquationContext());

            if (combatEquationIDToMethod.ContainsKey(healthShieldEquation.Equation))
            {
                if (combatEquationIDToMethod[healthShieldEquation.Equation] != CombatEquationMap.ShieldEquation)
                {
                    Log.Error($"{ComponentName} on {GameObject.Name} : Attempting to add another Shield equation to the combat equation map, but it will have a different method", "Gameplay");
                    return;
                }

                return;
            }

            combatEquationIDToMethod.Add(healthShieldEquation.Equation, CombatEquationMap.ShieldEquation);
        }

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
            if (buffData == null)
            {
                return;
            }

            if (buffData.ActivateVFX != null)
            {
                PoolVFX(buffData.ActivateVFX);
            }

            if (buffData.ActiveVFX != null)
            {
                PoolVFX(buffData.ActiveVFX);
            }

            if (buffData.DeactivateVFX != null)
            {
                PoolVFX(buffData.DeactivateVFX);
            }
        }

        private class ShieldEquationContext : SkillEquationContext<SkillShieldComponent>
        {
        }

        /// <summary>
        /// The shield's step on an object is its health shield.
        /// </summary>
        protected override void ApplyEffect(GameObject affectedObject, Vector3? sourcePosition)
        {
            AddHealthShieldOnObject(affectedObject);
        }
    }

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
