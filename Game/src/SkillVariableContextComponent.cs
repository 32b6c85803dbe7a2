/*
 * Holds named values for a skill. OnStart registers this object as Self and, when it has a
 * selector, the selector's target as Target, and Set adds a value or replaces an existing one.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game
{
    [Component("Skills/Skill Variable Context")]
    class SkillVariableContextComponent : Component
    {
        private Dictionary<string, object> variables = new Dictionary<string, object>();

        public override void OnStart()
        {
            // Add throws on a duplicate key, so OnStart expects an empty dictionary.
            variables.Add("Self", GameObject);

            var target = GameObject.GetComponent<SelectorComponent>();

            if (target != null)
            {
                variables.Add("Target", target.Target);
            }
        }

        public void Set(string variableName, object value)
        {
            variables[variableName] = value;
        }
    }
}
