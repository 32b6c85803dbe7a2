/*
 * A script-callable effect that sets or clears the AI weight override on selected skills of the
 * given objects. The TargetedSkills flags select skills by HUD slot, the skill currently being
 * applied, and one random skill in cooldown. Setting writes NewWeight and resetting writes 0.
 * Objects without a skill manager are left unchanged.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine.UI.Diagnostics;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Logs;
using Newtonsoft.Json;

namespace Game
{
    [Scriptable]
    [Component("Skills/AI Weight Modifier")]
    class SkillAIWeightModifierComponent : SkillEffectComponent
    {
        private AffectedSkill targetedSkills;
        private float newWeight;

        public AffectedSkill TargetedSkills { set { targetedSkills = value; } }
        public float NewWeight { set { newWeight = value; } }

        /// <summary>
        /// The skills of the object's skill manager that the flags name: a HUD slot each, the
        /// skill being applied (CurrentSkill) and one random skill in cooldown.
        /// </summary>
        IEnumerable<SkillComponent> GetAffectedSkills(GameObject target, AffectedSkill skills)
        {
            // Without a skill manager the sequence is empty, so setting and resetting do nothing
            // for that object.
            SkillManagerComponent skillManager = target.GetComponent<SkillManagerComponent>();
            if (skillManager == null)
                yield break;
            var inCooldown = new List<SkillComponent>();
            foreach (SkillComponent skill in skillManager.AllSkills)
            {
                SkillComponent.SkillHudPositionId position = skill.SkillHudPosition;
                // The flags combine: a skill is returned once if any set flag matches its slot or
                // it is the skill being applied.
                if (((skills & AffectedSkill.AutoAttackSkill) != 0 && position == SkillComponent.SkillHudPositionId.AutoAttackSkill)
                    || ((skills & AffectedSkill.FirstSkill) != 0 && position == SkillComponent.SkillHudPositionId.FirstSkill)
                    || ((skills & AffectedSkill.SecondSkill) != 0 && position == SkillComponent.SkillHudPositionId.SecondSkill)
                    || ((skills & AffectedSkill.ThirdSkill) != 0 && position == SkillComponent.SkillHudPositionId.ThirdSkill)
                    || ((skills & AffectedSkill.FourthSkill) != 0 && position == SkillComponent.SkillHudPositionId.FourthSkill)
                    || ((skills & AffectedSkill.FifthSkill) != 0 && position == SkillComponent.SkillHudPositionId.FifthSkill)
                    || ((skills & AffectedSkill.CurrentSkill) != 0 && skill == skillManager.CurrentlyApplyingSkill))
                    yield return skill;
                else if (skill.SkillCurrentState == SkillComponent.SkillState.SkillInCooldown)
                    inCooldown.Add(skill);
            }
            // Only cooldown skills not already returned are candidates, so a skill matched by
            // another flag is never the random pick. Three such skills, for example, give Next(3),
            // which picks index 0, 1 or 2.
            if ((skills & AffectedSkill.RandomSkillInCooldown) != 0 && inCooldown.Count > 0)
                yield return inCooldown[new System.Random().Next(inCooldown.Count)];
        }

        /// <summary>
        /// The AI weighs the affected skills of the object with the given weight.
        /// </summary>
        void SetSkillAIWeight(GameObject target, AffectedSkill skills, float weight)
        {
            // The selection runs lazily during this loop, so the random pick is drawn again on
            // every call.
            foreach (SkillComponent skill in GetAffectedSkills(target, skills))
                skill.WeightOverride = weight;
        }

        /// <summary>
        /// The affected skills of the object lose their weight override.
        /// </summary>
        void ResetSkillAIWeight(GameObject target, AffectedSkill skills)
        {
            // A reset is a set to 0 over the same selection, including a fresh random pick that
            // may not be the skill picked when the weight was set.
            SetSkillAIWeight(target, skills, 0f);
        }

        [Scriptable]
        public void ResetSkillAIWeightOnObject(GameObject affectedObject)
        {
            // A null object is skipped.
            if (affectedObject != null)
                ResetSkillAIWeight(affectedObject, targetedSkills);
        }

        [Scriptable]
        public void ResetSkillAIWeightOnAffectedObjects(List<GameObject> affectedObjects)
        {
            // Every object in the list uses the same TargetedSkills flags.
            foreach (var go in affectedObjects)
                ResetSkillAIWeight(go, targetedSkills);
        }

        [Scriptable]
        public void SetSkillAIWeightOnObject(GameObject affectedObject)
        {
            // Writes the NewWeight value last set on this component.
            if (affectedObject != null)
                SetSkillAIWeight(affectedObject, targetedSkills, newWeight);
        }

        [Scriptable]
        public void SetSkillAIWeightOnAffectedObjects(List<GameObject> affectedObjects)
        {
            foreach (var go in affectedObjects)
                SetSkillAIWeight(go, targetedSkills, newWeight);
        }
    }
}
