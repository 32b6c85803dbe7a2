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
        /// <summary>
        /// The skills and weight set here apply to every call below.
        /// </summary>
        private AffectedSkill targetedSkills;
        private float newWeight;

        public AffectedSkill TargetedSkills { set { targetedSkills = value; } }
        public float NewWeight { set { newWeight = value; } }

        [Scriptable]
        public void ResetSkillAIWeightOnObject(GameObject affectedObject)
        {
            // A null object is ignored.
            if (affectedObject != null)
                ResetSkillAIWeight(affectedObject.transform, targetedSkills);
        }

        [Scriptable]
        public void ResetSkillAIWeightOnAffectedObjects(List<GameObject> affectedObjects)
        {
            // The list and each of its entries must be non-null; foreach on a null list throws.
            foreach (var go in affectedObjects)
                ResetSkillAIWeight(go.transform, targetedSkills);
        }

        [Scriptable]
        public void SetSkillAIWeightOnObject(GameObject affectedObject)
        {
            if (affectedObject != null)
                SetSkillAIWeight(affectedObject.transform, targetedSkills, newWeight);
        }

        [Scriptable]
        public void SetSkillAIWeightOnAffectedObjects(List<GameObject> affectedObjects)
        {
            foreach (var go in affectedObjects)
                SetSkillAIWeight(go.transform, targetedSkills, newWeight);
        }
    }
}
