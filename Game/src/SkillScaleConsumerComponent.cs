using System.Globalization;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Scales its object by a skill custom parameter: the value of the parameter named
    /// ScaleCustomParameterName (in the nearest SkillCustomParametersComponent above it) over
    /// ParameterMax, on every axis. Skill targeting markers add it to show the skill's current size.
    /// </summary>
    class SkillScaleConsumerComponent : Component
    {
        /// <summary>
        /// The parameter value that gives the object its full (1) scale.
        /// </summary>
        public float ParameterMax { get; set; }

        /// <summary>
        /// The name of the custom parameter whose value scales the object.
        /// </summary>
        public string ScaleCustomParameterName { get; set; }

        public override void OnUpdate()
        {
            if (ParameterMax <= 0f || ScaleCustomParameterName == null)
                return;

            SkillCustomParametersComponent parameters = GameObject.GetNearestComponent<SkillCustomParametersComponent>();
            var parameter = parameters?.Parameters?.FirstOrDefault(p => p.Key == ScaleCustomParameterName);
            float value;
            if (parameter == null || !float.TryParse(parameter.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return;

            float scale = value / ParameterMax;
            GameObject.LocalScale = new Vector3(scale, scale, scale);
        }
    }
}
