using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// Applies a cooldown modification on one or more skills from the parent.
    /// </summary>
    [Scriptable]
    [Component("Skills/Cooldown Modifier", false)]
    class SkillCooldownModifierComponent : SkillEffectComponent
    {
        /// <summary>
        /// Passed to GetAffectedSkills and used to pick which setting pair the modify methods read.
        /// The setters in this class are write-only and meant for designer scripts.
        /// </summary>
        private AffectedSkill mTargetedSkills = AffectedSkill.FirstSkill;
        /// <summary>
        /// Which skill(s) should the the cooldown be modified on.
        /// </summary>
        public AffectedSkill TargetedSkills
        {
            set { mTargetedSkills = value; }
        }

        /// <summary>
        /// Each call reads only one time or percentage value, chosen by TargetedSkills. All values
        /// default to zero, so a modify call passes 0 unless the matching value was set.
        /// </summary>
        private float mCooldownTimeToAddInSecondsOnFirstSkill = 0;
        /// <summary>
        /// If TargetedSkills is set on First Skill, this is the cooldown that it will be added on the first skill
        /// </summary>
        public float CooldownTimeToAddInSecondsOnFirstSkill
        {
            set { mCooldownTimeToAddInSecondsOnFirstSkill = value; }
        }

        /// <summary>
        /// A percent of the skill's Cooldown, not a fraction: 25 means a quarter of it.
        /// </summary>
        private float mCooldownPercentageToAddOnFirstSkill = 0;
        /// <summary>
        /// If TargetedSkills is set on First Skill, this is the cooldown reduction percentage that it will be applied on the first skill
        /// </summary>
        public float CooldownPercentageToAddOnFirstSkill
        {
            set { mCooldownPercentageToAddOnFirstSkill = value; }
        }

        private float mCooldownTimeToAddInSecondsOnSecondSkill = 0;
        /// <summary>
        /// If TargetedSkills is set on Second Skill, this is the cooldown that it will be added on the second skill
        /// </summary>
        public float CooldownTimeToAddInSecondsOnSecondSkill
        {
            set { mCooldownTimeToAddInSecondsOnSecondSkill = value; }
        }

        private float mCooldownPercentageToAddOnSecondSkill = 0;
        /// <summary>
        /// If TargetedSkills is set on Second Skill, this is the cooldown reduction percentage that it will be applied on the second skill
        /// </summary>
        public float CooldownPercentageToAddOnSecondSkill
        {
            set { mCooldownPercentageToAddOnSecondSkill = value; }
        }

        private float mCooldownTimeToAddInSecondsOnThirdSkill = 0;
        /// <summary>
        /// If TargetedSkills is set on Third Skill, this is the cooldown that it will be added on the third skill
        /// </summary>
        public float CooldownTimeToAddInSecondsOnThirdSkill
        {
            set { mCooldownTimeToAddInSecondsOnThirdSkill = value; }
        }

        private float mCooldownPercentageToAddOnThirdSkill = 0;
        /// <summary>
        /// If TargetedSkills is set on Third Skill, this is the cooldown reduction percentage that it will be applied on the third skill
        /// </summary>
        public float CooldownPercentageToAddOnThirdSkill
        {
            set { mCooldownPercentageToAddOnThirdSkill = value; }
        }

        private float mCooldownTimeToAddInSecondsOnFourthSkill = 0;
        /// <summary>
        /// If TargetedSkills is set on Fourth Skill, this is the cooldown that it will be added on the fourth skill
        /// </summary>
        public float CooldownTimeToAddInSecondsOnFourthSkill
        {
            set { mCooldownTimeToAddInSecondsOnFourthSkill = value; }
        }

        private float mCooldownPercentageToAddOnFourthSkill = 0;
        /// <summary>
        /// If TargetedSkills is set on Fourth Skill, this is the cooldown reduction percentage that it will be applied on the fourth skill
        /// </summary>
        public float CooldownPercentageToAddOnFourthSkill
        {
            set { mCooldownPercentageToAddOnFourthSkill = value; }
        }

        private float mCooldownTimeToAddInSecondsOnFifthSkill = 0;
        /// <summary>
        /// If TargetedSkills is set on Fifth Skill, this is the cooldown that it will be added on the fifth skill
        /// </summary>
        public float CooldownTimeToAddInSecondsOnFifthSkill
        {
            set { mCooldownTimeToAddInSecondsOnFifthSkill = value; }
        }

        private float mCooldownPercentageToAddOnFifthSkill = 0;
        /// <summary>
        /// If TargetedSkills is set on Fifth Skill, this is the cooldown reduction percentage that it will be applied on the fifth skill
        /// </summary>
        public float CooldownPercentageToAddOnFifthSkill
        {
            set { mCooldownPercentageToAddOnFifthSkill = value; }
        }

        /// <summary>
        /// When set, the modify methods stop the cooldown again. This happens at once for skills
        /// that are not running, or when the running skill finishes.
        /// </summary>
        private bool mResetCooldownAtSkillEnd = false;
        /// <summary>
        /// Resets the modified skill cooldown at the end of the current skill execution.
        /// </summary>
        public bool ResetCooldownAtSkillEnd
        {
            set { mResetCooldownAtSkillEnd = value; }
        }

        /// <summary>
        /// Resets the targeted skill cooldown on the specified object.
        /// </summary>
        /// <param name="affectedObject">The object on which the targeted skill should reset cooldown</param>
        [Scriptable]
        public void ResetSkillCooldownOnObject(GameObject affectedObject)
        {
            // Objects without a CharacterComponent are skipped without error.
            var character = affectedObject.GetComponent<CharacterComponent>();
            if (character != null)
            {
                // Every non-null affected skill has its cooldown reset.
                TryToApplyOtherConditions(GetAffectedSkills(character), skill => skill.ResetSkillCooldown(false));
            }
        }

        /// <summary>
        /// Resets the targeted skill cooldown on the specified objects.
        /// </summary>
        /// <param name="affectedObjects">The objects on which the targeted skill should reset cooldown</param>
        [Scriptable]
        public void ResetSkillCooldownOnAffectedObjects(List<GameObject> affectedObjects)
        {
            // A null list is ignored. Each entry is handled on its own, so a duplicate is
            // processed twice.
            if (affectedObjects == null) return;
            foreach (GameObject affectedObject in affectedObjects)
            {
                ResetSkillCooldownOnObject(affectedObject);
            }
        }

        /// <summary>
        /// Starts the targeted skill cooldown on the specified object.
        /// </summary>
        /// <param name="affectedObject">The object on which the targeted skill should start cooldown</param>
        [Scriptable]
        public void StartSkillCooldownOnObject(GameObject affectedObject)
        {
            var character = affectedObject.GetComponent<CharacterComponent>();
            if (character != null)
            {
                TryToApplyOtherConditions(GetAffectedSkills(character), skill => skill.StartSkillCooldown(false));
            }
        }

        /// <summary>
        /// Hands this component to the object's BroadcastEventComponent when there is one. Without
        /// it, the cooldown is started locally instead.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Owner, true, false)]
        public void BroadcastStartSkillCooldownOnObject(GameObject affectedObject)
        {
            var broadcastComponent = affectedObject.GetComponent<BroadcastEventComponent>();
            if (broadcastComponent != null)
                broadcastComponent.BroadcastEvent(this);
            else
                StartSkillCooldownOnObject(affectedObject);
        }

        /// <summary>
        /// Starts the targeted skill cooldown on the specified objects.
        /// </summary>
        /// <param name="affectedObjects">The objects on which the targeted skill should start cooldown</param>
        [Scriptable]
        public void StartSkillCooldownOnAffectedObjects(List<GameObject> affectedObjects)
        {
            // A null list is ignored, and each entry is started separately.
            if (affectedObjects == null) return;
            foreach (GameObject affectedObject in affectedObjects)
            {
                StartSkillCooldownOnObject(affectedObject);
            }
        }

        /// <summary>
        /// Adds cooldown on the targeted skill on the specified object bysed on the additional cooldown settings from the script.
        /// </summary>
        /// <param name="affectedObject">The object on which the targeted skill will see cooldown added</param>
        [Scriptable]
        public void ModifySkillCooldownWithTimeOnObject(GameObject affectedObject)
        {
            var character = affectedObject.GetComponent<CharacterComponent>();
            if (character != null)
            {
                TryToApplyOtherConditions(GetAffectedSkills(character),
                    skill =>
                    {
                        // FirstSkill and All take the first-skill time, so with All every affected
                        // skill gets the same value.
                        var modifiedCooldownWithValue = mTargetedSkills == AffectedSkill.FirstSkill || mTargetedSkills == AffectedSkill.All ?
                            mCooldownTimeToAddInSecondsOnFirstSkill :
                            mTargetedSkills == AffectedSkill.SecondSkill ?
                            mCooldownTimeToAddInSecondsOnSecondSkill :
                            mTargetedSkills == AffectedSkill.ThirdSkill ?
                            mCooldownTimeToAddInSecondsOnThirdSkill :
                            mTargetedSkills == AffectedSkill.FourthSkill ?
                            mCooldownTimeToAddInSecondsOnFourthSkill :
                            mCooldownTimeToAddInSecondsOnFifthSkill;
                        skill.ModifyCooldownTimer(modifiedCooldownWithValue, false);

                        if (mResetCooldownAtSkillEnd)
                        {
                            // For ThisSkill, for All, or for a numbered selector whose skill is
                            // the one the character is running, the stop is deferred to the skill
                            // timer's finish event. Any other case stops the cooldown right away.
                            if (mTargetedSkills == AffectedSkill.CurrentSkill ||
                                mTargetedSkills == AffectedSkill.All ||
                                mTargetedSkills == AffectedSkill.FirstSkill && character.CurrentSkill == character.FirstSkill ||
                                mTargetedSkills == AffectedSkill.SecondSkill && character.CurrentSkill == character.SecondSkill ||
                                mTargetedSkills == AffectedSkill.ThirdSkill && character.CurrentSkill == character.ThirdSkill ||
                                mTargetedSkills == AffectedSkill.FourthSkill && character.CurrentSkill == character.FourthSkill ||
                                mTargetedSkills == AffectedSkill.FifthSkill && character.CurrentSkill == character.FifthSkill)
                            {
                                var skillTimer = affectedObject.GetComponent<SkillTimerComponent>();
                                // This return leaves only the current lambda call: the skill keeps
                                // its modified cooldown and the remaining skills are still
                                // processed.
                                if (skillTimer == null) return;
                                // The handler captures this skill, so the stop applies to it when
                                // the timer reports the skill finished.
                                skillTimer.TimerFinishedEvent += (sender, e) => skill.ResetSkillCooldown(false);
                            }
                            else
                            {
                                skill.ResetSkillCooldown(false);
                            }
                        }
                    }
                );
            }
        }

        /// <summary>
        /// Adds cooldown on the targeted skill on the specified objects based on the additional cooldown settings from the script.
        /// </summary>
        /// <param name="affectedObjects">The objects on which the targeted skill will see cooldown added</param>
        [Scriptable]
        public void ModifySkillCooldownWithTimeOnAffectedObjects(List<GameObject> affectedObjects)
        {
            // A null list is ignored, and a duplicate entry receives the added time twice.
            if (affectedObjects == null) return;
            foreach (GameObject affectedObject in affectedObjects)
            {
                ModifySkillCooldownWithTimeOnObject(affectedObject);
            }
        }

        /// <summary>
        /// Adds cooldown on the targeted skill on the specified object based on the additional cooldown percentage settings from the script.
        /// </summary>
        /// <param name="affectedObject">The object on which the targeted skill will see cooldown added</param>
        [Scriptable]
        public void ModifySkillCooldownWithPercentageOnObject(GameObject affectedObject)
        {
            var character = affectedObject.GetComponent<CharacterComponent>();
            if (character != null)
            {
                TryToApplyOtherConditions(GetAffectedSkills(character),
                    skill =>
                    {
                        // Chosen the same way as the time variant: FirstSkill and All read the
                        // first-skill percentage.
                        var modifiedCooldownWithValue = mTargetedSkills == AffectedSkill.FirstSkill || mTargetedSkills == AffectedSkill.All ?
                            mCooldownPercentageToAddOnFirstSkill :
                            mTargetedSkills == AffectedSkill.SecondSkill ?
                            mCooldownPercentageToAddOnSecondSkill :
                            mTargetedSkills == AffectedSkill.ThirdSkill ?
                            mCooldownPercentageToAddOnThirdSkill :
                            mTargetedSkills == AffectedSkill.FourthSkill ?
                            mCooldownPercentageToAddOnFourthSkill :
                            mCooldownPercentageToAddOnFifthSkill;
                        // Scales the skill's own Cooldown: a Cooldown of 8 with a setting of 25
                        // passes 8 * 25 / 100 = 2 to ModifyCooldownTimer.
                        skill.ModifyCooldownTimer(skill.Cooldown * modifiedCooldownWithValue / 100, false);

                        // Follows the same end-of-skill rule as the time variant.
                        if (mResetCooldownAtSkillEnd)
                        {
                            if (mTargetedSkills == AffectedSkill.CurrentSkill ||
                                mTargetedSkills == AffectedSkill.All ||
                                mTargetedSkills == AffectedSkill.FirstSkill && character.CurrentSkill == character.FirstSkill ||
                                mTargetedSkills == AffectedSkill.SecondSkill && character.CurrentSkill == character.SecondSkill ||
                                mTargetedSkills == AffectedSkill.ThirdSkill && character.CurrentSkill == character.ThirdSkill ||
                                mTargetedSkills == AffectedSkill.FourthSkill && character.CurrentSkill == character.FourthSkill ||
                                mTargetedSkills == AffectedSkill.FifthSkill && character.CurrentSkill == character.FifthSkill)
                            {
                                var skillTimer = affectedObject.GetComponent<SkillTimerComponent>();
                                if (skillTimer == null) return;
                                skillTimer.TimerFinishedEvent += (sender, e) => skill.ResetSkillCooldown(false);
                            }
                            else
                            {
                                skill.ResetSkillCooldown(false);
                            }
                        }
                    }
                );
            }
        }

        /// <summary>
        /// Adds cooldown on the targeted skill on the specified objects based on the additional cooldown percentage settings from the script.
        /// </summary>
        /// <param name="affectedObjects">The object on which the targeted skill will see cooldown added</param>
        [Scriptable]
        public void ModifySkillCooldownWithPercentageOnAffectedObjects(List<GameObject> affectedObjects)
        {
            // A null list is ignored, and each entry is scaled from its own skill's Cooldown.
            if (affectedObjects == null) return;
            foreach (GameObject affectedObject in affectedObjects)
            {
                ModifySkillCooldownWithPercentageOnObject(affectedObject);
            }
        }

        /// <summary>
        /// Freezes the targeted skill on the specified object.
        /// </summary>
        /// <param name="affectedObject">Este objectul in care skill-ul vizat va fi ingheat</param>
        [Scriptable]
        public void FreezeSkillCooldownOnObject(GameObject affectedObject)
        {
            // Freeze and unfreeze share ChangeFrozenCooldownStatus and differ only in the flag.
            ChangeFrozenCooldownStatus(affectedObject, true);
        }

        /// <summary>
        /// Freezes the targeted skill on the specified objects.
        /// </summary>
        /// <param name="affectedObjects">Lista obiectelor in care skill-ul vizat va fi ingheat</param>
        [Scriptable]
        public void FreezeSkillCooldownOnAffectedObjects(List<GameObject> affectedObjects)
        {
            if (affectedObjects == null) return;
            foreach (GameObject affectedObject in affectedObjects)
            {
                FreezeSkillCooldownOnObject(affectedObject);
            }
        }

        /// <summary>
        /// Unfreezes the targeted skill on the specified object.
        /// </summary>
        /// <param name="affectedObject">Obiectul in careskill-ul vizat va fi dezghetat</param>
        [Scriptable]
        public void UnfreezeSkillCooldownOnObject(GameObject affectedObject)
        {
            ChangeFrozenCooldownStatus(affectedObject, false);
        }

        /// <summary>
        /// Unfreezes the targeted skill on the specified objects.
        /// </summary>
        /// <param name="affectedObjects">Obiectele in care skill-ul vizat va fi dezghetat</param>
        [Scriptable]
        public void UnfreezeSkillCooldownOnAffectedObjects(List<GameObject> affectedObjects)
        {
            if (affectedObjects == null) return;
            foreach (GameObject affectedObject in affectedObjects)
            {
                UnfreezeSkillCooldownOnObject(affectedObject);
            }
        }
        


        /// <summary>
        /// Sets FrozenCooldown on every non-null affected skill. Objects without a
        /// CharacterComponent are left as they are.
        /// </summary>
        private void ChangeFrozenCooldownStatus(GameObject affectedObject, bool frozen)
        {
            var character = affectedObject.GetComponent<CharacterComponent>();
            if (character != null)
            {
                TryToApplyOtherConditions(GetAffectedSkills(character), skill => skill.FrozenCooldown = frozen);
                return;
            }
        }

        /// <summary>
        /// Forces the targeted skills to the specified skill.
        /// </summary>
        /// <param name="skill">The skill to force the targeted skills to</param>
        [Scriptable]
        public void ForceTargetedSkillsTo(SkillComponent skill)
        {
            // Skills are taken from the character that owns the given skill, not from a target
            // object. If there is no CharacterComponent, nothing changes.
            var character = skill.GameObject.GetComponent<CharacterComponent>();
            if (character == null) return;

            // Each targeted skill gets the given skill's EffectiveCooldown passed to
            // ModifyCooldownTimer; a value of 6 passes 6 to each of them.
            TryToApplyOtherConditions(GetAffectedSkills(character), targetedSkill => targetedSkill.ModifyCooldownTimer(skill.EffectiveCooldown, false));
        }

        /// <summary>
        /// The character's skills that TargetedSkills names: one per flag, by HUD position (the
        /// auto attack, the first to the fifth skill; a missing slot gives a null entry),
        /// CurrentSkill the skill the character is applying, RandomSkillInCooldown one of its
        /// skills in cooldown picked at random.
        /// </summary>
        private IEnumerable<SkillComponent> GetAffectedSkills(CharacterComponent character)
        {
            var positions = new Dictionary<AffectedSkill, SkillComponent.SkillHudPositionId>
            {
                { AffectedSkill.AutoAttackSkill, SkillComponent.SkillHudPositionId.AutoAttackSkill },
                { AffectedSkill.FirstSkill, SkillComponent.SkillHudPositionId.FirstSkill },
                { AffectedSkill.SecondSkill, SkillComponent.SkillHudPositionId.SecondSkill },
                { AffectedSkill.ThirdSkill, SkillComponent.SkillHudPositionId.ThirdSkill },
                { AffectedSkill.FourthSkill, SkillComponent.SkillHudPositionId.FourthSkill },
                { AffectedSkill.FifthSkill, SkillComponent.SkillHudPositionId.FifthSkill },
            };
            foreach (var position in positions)
            {
                if ((mTargetedSkills & position.Key) != 0)
                    yield return character.SkillAt(position.Value);
            }
            if ((mTargetedSkills & AffectedSkill.CurrentSkill) != 0)
                yield return character.CurrentSkill;
            if ((mTargetedSkills & AffectedSkill.RandomSkillInCooldown) != 0)
            {
                SkillManagerComponent skillManager = character.GameObject.GetComponent<SkillManagerComponent>();
                var inCooldown = skillManager == null ? new List<SkillComponent>() : skillManager.ActiveSkills.Where(skill => skill.SkillCurrentState == SkillComponent.SkillState.SkillInCooldown).ToList();
                if (inCooldown.Count > 0)
                    yield return inCooldown[System.Math.Min((int)(GameRandom.NonDeterministic.NextFloat * inCooldown.Count), inCooldown.Count - 1)];
            }
        }

        /// <summary>
        /// Runs the action once per skill and skips null entries, so an empty slot does not stop
        /// the others.
        /// </summary>
        private void TryToApplyOtherConditions(IEnumerable<SkillComponent> skills, Action<SkillComponent> action)
        {
            foreach (SkillComponent skill in skills.Where(skill => null != skill)) action(skill);
        }
	}
}
