/*
 * Draws green, yellow and red circles under the target this character picked for its auto-attack,
 * each scaled to the target's collision capsule. SkillComponent target-picked events set the
 * target, and death or an IsDead property change clears it. UpdateTarget keeps only targets
 * sharing the followed main character's faction, and UpdateEnabled shows or hides all three
 * circles together. OnUpdate then narrows visibility every frame by nested distance checks.
 * TargetableCapsuleExtensions supplies the capsule sizes used for the scale.
 */
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
    [ComponentAttribute("MOBA/Tower Range")]
    [KeepInHeadlessModeAttribute(false)]
    internal class TowerRangeVFXComponent : Component, Ixtarex.Aspects.IFastAccess
    {
        public GameObject GreenAggroCircle { set; private get; }
        public GameObject YellowAggroCircle { set; private get; }
        public GameObject RedAggroCircle { set; private get; }

        [Ixtarex.Util.RadiusAttribute]
        public float YellowCircleVisibilityRange { set; private get; } = 13.5f;
        /// <summary>
        /// Added to every distance threshold in OnUpdate, widening each band by the same amount.
        /// </summary>
        public float BufferRadius { set; private get; } = 1f;

        private CharacterComponent character;
        private MainCharacterManagerComponent mainCharacterManager;

        private ITargetable currentTarget;
        /// <summary>
        /// Set only by UpdateTarget together with currentTarget. Whenever currentTarget is non-null
        /// this flag is false.
        /// </summary>
        private bool isAllyWithPlayer = false;

        protected override void OnCreate()
        {
            base.OnCreate();

            character = GameObject.GetComponent<CharacterComponent>();
            mainCharacterManager = World.Root.GetComponent<MainCharacterManagerComponent>(true);

            // These two subscriptions are removed in OnStop, and the PropertyChanged one in
            // OnDestroy.
            GameObject.GetComponent<SkillComponent>().OnTargetPicked += OnAutoAttackTargetPicked;
            GameObject.GetComponent<HealthComponent>().DeathEvent += OnDeath;
            character.PropertyChanged += CharacterPropertyChanged;
        }

        public override void OnPostStart()
        {
            base.OnPostStart();

            // Starts with no target, so all three circles begin disabled. The circles must be
            // assigned by now, because UpdateEnabled uses them without null checks.
            UpdateEnabled();
            UpdateTarget(null);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (currentTarget == null)
            {
                return;
            }

            // Because the flag is false whenever a target exists, this clears the target as soon
            // as this character is dead.
            if (!isAllyWithPlayer && character.IsDead)
            {
                UpdateTarget(null);
                return;
            }


            Vector3 targetCirclePos = currentTarget.GameObject.WorldPosition;
            // For a capsule the length value (half end-to-end distance plus radius) is never
            // smaller than the radius, so the length is chosen. A length of 1.5 gives a scale of
            // (3, 1, 3).
            var targetCutLength = currentTarget.CollisionCapsuleLength > currentTarget.CollisionCapsuleWidth ? currentTarget.CollisionCapsuleLength : currentTarget.CollisionCapsuleWidth;
            Vector3 targetCircleScale = new Vector3(targetCutLength * 2, 1f, targetCutLength * 2);

            //set green circle visibility and follow
            var isPlayerClose = Vector3.Distance(GameObject.WorldPosition, mainCharacterManager.CharacterFollowed.GameObject.WorldPosition) <= (character.AggroRange + BufferRadius);
            // Green shows when the followed character is within AggroRange plus BufferRadius of
            // this object, for example within 11 for an aggro range of 10. All three circles stay
            // hidden while the target is the followed character itself.
            UpdateCircleVFX(GreenAggroCircle, (currentTarget != mainCharacterManager.CharacterFollowed && isPlayerClose));

            //set yellow circle visibility and follow
            var isEnemyClose = isPlayerClose && Vector3.Distance(GameObject.WorldPosition, currentTarget.GameObject.WorldPosition) <= (YellowCircleVisibilityRange + BufferRadius);
            // Yellow needs the green distance condition and the target within
            // YellowCircleVisibilityRange plus BufferRadius.
            UpdateCircleVFX(YellowAggroCircle, (currentTarget != mainCharacterManager.CharacterFollowed && isEnemyClose));

            GreenAggroCircle.WorldPosition = targetCirclePos;
            GreenAggroCircle.LocalScale = targetCircleScale;

            YellowAggroCircle.WorldPosition = targetCirclePos;
            YellowAggroCircle.LocalScale = targetCircleScale;

            // set red circle visibility and follow
            var isEnemyInAttackRange = isEnemyClose && Vector3.Distance(GameObject.WorldPosition, currentTarget.GameObject.WorldPosition) <= (character.AttackRange + BufferRadius);
            // Red adds the target within AttackRange plus BufferRadius, so it can show only when
            // yellow's distance checks also pass.
            UpdateCircleVFX(RedAggroCircle, (currentTarget != mainCharacterManager.CharacterFollowed && isEnemyInAttackRange));

            RedAggroCircle.WorldPosition = targetCirclePos;
            RedAggroCircle.LocalScale = targetCircleScale;
        }

        public override void OnStop()
        {
            base.OnStop();

            // Disabling here hides any circle still showing once the component stops.
            if (GreenAggroCircle != null)
            {
                GreenAggroCircle.Enabled = false;
            }

            if (YellowAggroCircle != null)
            {
                YellowAggroCircle.Enabled = false;
            }

            if (RedAggroCircle != null)
            {
                RedAggroCircle.Enabled = false;
            }

            GameObject.GetComponent<HealthComponent>().DeathEvent -= OnDeath;
            GameObject.GetComponent<SkillComponent>().OnTargetPicked -= OnAutoAttackTargetPicked;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            character.PropertyChanged -= CharacterPropertyChanged;
        }


        private void OnAutoAttackTargetPicked(object sender, SkillComponent.TargetPickedEventArgs e)
        {
            // Only auto-attack picks move the circles; other skills' targets are ignored.
            if (e.Skill.IsAutoAttack)
                UpdateTarget(e.Target);
        }

        private void OnDeath(object sender, DamageReceivedEventArgs e)
        {
            UpdateTarget(null);
        }

        private void CharacterPropertyChanged(Component sender, string propertyName)
        {
            // Reacts to any IsDead change of this character, including a revive, by clearing the
            // target.
            if (propertyName == "IsDead")
            {
                UpdateTarget(null);
            }
        }

        private void UpdateTarget(GameObject newTargetGO)
        {
            // The flag is true when the new target's faction differs from the followed character's
            // faction. In that case the target is dropped, so circles follow only targets sharing
            // that faction.
            isAllyWithPlayer = newTargetGO != null && newTargetGO.GetComponent<FactionComponent>().FactionData != mainCharacterManager.CharacterFollowed.Faction.FactionData;

            if (isAllyWithPlayer)
            {
                currentTarget = null;
            }
            else
            {
                // A target object without a CharacterComponent leaves currentTarget null, which
                // hides the circles.
                currentTarget = newTargetGO != null ? newTargetGO.GetComponent<CharacterComponent>() : null;
            }

            UpdateEnabled();
        }

        private void UpdateCircleVFX(GameObject vfx, bool enable)
        {
            // Enabled is written only when the object's Active state differs from the wanted one,
            // so repeated per-frame calls with an unchanged result do nothing.
            if (vfx.Active != enable)
            {
                vfx.Enabled = enable;
            }
        }

        private void UpdateEnabled()
        {
            if (currentTarget == null)
            {
                GreenAggroCircle.Enabled = false;
                YellowAggroCircle.Enabled = false;
                RedAggroCircle.Enabled = false;
            }
            else
            {
                // All three are shown when a target exists; the next OnUpdate hides those whose
                // distance checks fail.
                UpdateCircleVFX(GreenAggroCircle, true);
                UpdateCircleVFX(YellowAggroCircle, true);
                UpdateCircleVFX(RedAggroCircle, true);
            }
        }

        // Fast access

        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Unknown tokens are ignored, and each value must be of the exact property type.
        /// </summary>
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                case 33159:
                    {
                        GreenAggroCircle = (Ixtarex.Engine.GameObject)value;
                        break;
                    }
                case 24781:
                    {
                        YellowAggroCircle = (Ixtarex.Engine.GameObject)value;
                        break;
                    }
                case 34767:
                    {
                        RedAggroCircle = (Ixtarex.Engine.GameObject)value;
                        break;
                    }
                case 44203:
                    {
                        YellowCircleVisibilityRange = (float)value;
                        break;
                    }
                case 41156:
                    {
                        BufferRadius = (float)value;
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// The collision capsule of a target (its object's CapsuleColliderComponent): half its length
    /// end to end and its width (radius); 0 without a capsule.
    /// </summary>
    static class TargetableCapsuleExtensions
    {
        extension(ITargetable target)
        {
            public float CollisionCapsuleLength
            {
                get
                {
                    var capsule = target.GameObject.GetComponent<CapsuleColliderComponent>();
                    // For example, ends 2 apart with radius 0.5 give 2 / 2 + 0.5 = 1.5.
                    return capsule == null ? 0f : Vector3.Distance(capsule.Start, capsule.End) / 2 + capsule.Radius;
                }
            }

            public float CollisionCapsuleWidth
            {
                get
                {
                    var capsule = target.GameObject.GetComponent<CapsuleColliderComponent>();
                    return capsule == null ? 0f : capsule.Radius;
                }
            }
        }
    }
}
