/*
 * Prepares the scale consumer on the marker's parent object for a skill. It reuses the parent's
 * first SkillScaleConsumerComponent or adds one. It then sets the consumer's maximum to the
 * skill's custom parameter maximum when that parameter's key is also a node in the skill
 * animator's Morpheme network, and otherwise to the skill's range.
 */
using System.Linq;
using Game;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
	[Component("Skill/Custom Scale Skill Marker")]
	class CustomScaleSkillTargetingMarkerComponent : CustomSkillTargetingMarkerComponent
	{
        private string scaleCustomParameterName;

        public string ScaleCustomParameterName { set { scaleCustomParameterName = value; } }

        public override void InitMarker(SkillComponent skill)
		{
			// Without a skill nothing is set up, not even the consumer.
			if (skill == null)
				return;

			SkillScaleConsumerComponent scaleConsumer =
				GameObject.Parent.GetComponents<Component>().OfType<SkillScaleConsumerComponent>().FirstOrDefault();

			if (scaleConsumer == null)
			{
				scaleConsumer = GameObject.Parent.AddComponent<SkillScaleConsumerComponent>();
			}
            // check if skill has a skill custom parameter that is also defined in the morpheme setup for the param with name "ScaleCustomParameterName"
            SkillCustomParametersComponent skillParametersComponent = skill.FindSkillEffect<SkillCustomParametersComponent>();
		    // The parameter whose key equals the configured name, or null when there is none.
		    var skillCustomParameter = skillParametersComponent.Parameters.FirstOrDefault(parameter => parameter.Key == scaleCustomParameterName);
		    bool skillHasCustomParameter = false;
            if(skill.Animator != null && skill.Animator.Morpheme != null)
                skillHasCustomParameter = skillCustomParameter != null && skill.Animator.Morpheme.GetNodeIDFromNodeName(skillCustomParameter.Key) >= 0;


            // With no matching parameter and a skill range of 8, for example, the consumer's
            // maximum is 8.
            scaleConsumer.ParameterMax = skillHasCustomParameter ? skillCustomParameter.MaximumValue : skill.Range;            
            scaleConsumer.ScaleCustomParameterName = "SkillScale";
		}
	}
}
