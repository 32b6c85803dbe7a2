using System;
using System.Collections.Generic;
using System.Linq;

using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
	internal static class SkillBaseEquationComponentUtil
	{
        private static IEnumerable<string> GetValidEquationValues<T>()
            where T : SkillBaseEquationComponent
        {
            string typeName = typeof(T).Name;

            TName mainEquationName = MorphemeUtils.CombineSkillValueMember(typeName, "");

            foreach (TObject skillTemplate  in TemplateManager.Default.Templates) 
            {
                TName skillTypeName = skillTemplate["Type"]?.Value as string;
                if (skillTypeName == null || (skillTypeName != mainEquationName && skillTypeName != "EFFECT_SKILL"))
                    continue;
                
                var equations = skillTemplate["Equations"]?.Children;
                if (equations == null)
                    continue;

                foreach (var equationNode in equations.Where((node) =>
                {
                    TName key = MorphemeUtils.GetEquationFromSkillValueMember(node.Name);
                    if (key == null)
                        return false;
                    TObject value = node as TObject;
                    if (value == null)
                        return false;
                    TName equation = value["Key"]?.Value as string;
                    return key != null && typeName == equation;
                }))
                    yield return equationNode.Name.Name;
            }
        }
		
		public static void CheckSkillValueSetup(Type skillType, string key)
		{
            string typeName = skillType.Name;

#if ENABLE_DESIGN_LOGS
			/*
			 * should log something like this:
			 * Problem for skills DoOAT that uses Type=DAMAGE:
			 *  - does not have any Value.DMG_F*[x] with Key=DAMAGE
			 *  - values used in skills: Value.DMG_F1[0], Value.DMG_F2[0], Value.DMG_F3[0], Value.DMG_F4[0], Value.DMG_F5[0]
			 */
            TName mainEquationName = MorphemeUtils.CombineSkillValueMember(typeName);
            foreach (TObject skillTemplate in ClassTemplates.globalClassTemplates)
            {
                TName skillTypeName = skillTemplate.GetMember("Type");
                if (skillTypeName == null || (skillTypeName != mainEquationName && skillTypeName != "EFFECT_SKILL"))
                    continue;

                // has valid equation?
                IEnumerable<string> validEquationValues = skillTemplate.GetObjectList("Equations")?
                    .Where((node) =>
                    {
                        TName nodeKey = MorphemeUtils.GetEquationFromSkillValueMember(node.Name);
                        TStruct value = node.AsStruct;
                        return nodeKey != null && value != null && typeName == value.GetMember("Key");
                    })
                    .Select((node) => node.Name) ?? Enumerable.Empty<string>();
                if (!validEquationValues.Any())
                {
                    // collect valid valueX members for log purpose
                    IEnumerable<string> values = skillTemplate.GetObjectList("Equations")?
                        .Where((n) => n.Name.StartsWith("Value."))
                        .Select((n) => n.Name);

                    DebugManager.Log(managerLogger.LogRecipient.MORPHEME, managerLogger.LogPlatform.ALL,
                        managerLogger.LogOption.FORCE_LEVEL, managerLogger.LogLevel.ERROR,
                        string.Format("Problem for skills {0} that uses Type={1}:\n - does not have any Value.{2}[x] with Key={1}"
                            + (values == null ? "" : "\n - values used in skills: " + string.Join(", ", values)),
                            skillTemplate.Name, typeName, key));

                    continue;
                }

                // has non-empty equation?
                bool hasValidEquationValue = false;
                foreach (var equationValue in validEquationValues)
                {
                    TName equation = skillTemplate.GetMember("Equations").AsObject[equationValue].AsStruct.GetMember("Key");
                    if (equation != "")
                    {
                        hasValidEquationValue = true;
                        break;
                    }
                }
                if (!hasValidEquationValue)
                    DebugManager.Log(managerLogger.LogRecipient.MORPHEME, managerLogger.LogPlatform.ALL,
                        managerLogger.LogOption.FORCE_LEVEL, managerLogger.LogLevel.ERROR,
                        string.Format("Problem for skills {0} that uses Type={1}:\n - has Value.{2}[x] with Key={1} but those define an empty equation (Key=\"\").",
                            skillTemplate.Name, typeName, key));
            }
#endif
        }
    }

    /// <summary>
    /// This is a wrapper over one or more equations, used
    /// to change the equation templates based on some context.
    /// </summary>
    /// <remarks>
    /// Set properties when InitCombatEquations() is called
    /// either using reflections or static templates and
    /// replace the write members in tmpl.
    /// </remarks>
    abstract class SkillBaseEquationComponent : SkillEffectComponent
    {
        protected Dictionary<string, string> EquationID_Values { get; private set; }

        protected override void OnCreate()
		{
            base.OnCreate();
            EquationID_Values = new Dictionary<string, string>();
            OnCombatEquationsChanged(null, null);
        }

        public override void OnStart()
        {
            gameDatabase.CombatEquationsChanged += OnCombatEquationsChanged;
        }

        protected abstract void InitCombatEquation();

        protected override void OnDestroy()
		{
            SkillBaseEquationComponentUtil.CheckSkillValueSetup(GetType(), "Value.");
            gameDatabase.CombatEquationsChanged -= OnCombatEquationsChanged;
        }

        void OnCombatEquationsChanged(object sender, EventArgs e)
		{
            InitCombatEquation();
		}

        /// <summary>
        /// Applies the effect's step on each of the objects.
        /// </summary>
        protected void ApplyEffectOnAffectedObjects(List<GameObject> affectedObjects, Vector3? sourcePosition = null)
        {
            foreach (GameObject affectedObject in affectedObjects)
            {
                ApplyEffectOnObject(affectedObject, sourcePosition);
            }
        }

        /// <summary>
        /// Applies the effect's step on the object: the effect works out its amount for the object
        /// and applies it (damage, heal, shield).
        /// </summary>
        protected void ApplyEffectOnObject(GameObject affectedObject, Vector3? sourcePosition = null)
        {
            if (affectedObject != null)
            {
                ApplyEffect(affectedObject, sourcePosition);
            }
        }

        protected abstract void ApplyEffect(GameObject affectedObject, Vector3? sourcePosition);

        /// <summary>
        /// The equation's value for the context, times the multiplier of the owner's side (the
        /// player's allies, or their enemies); 0 without an equation.
        /// </summary>
        protected float EvaluateCombatEquation(GameDatabase.EquationAndMultipliers? equation, Game.Util.IEquationContext context)
        {
            if (equation == null || equation.Value.Equation == null)
            {
                return 0f;
            }

            bool playerSide = Character != null && Character.Faction != null && Character.Faction.IsPlayerFaction;
            return equation.Value.Equation.Evaluate(context) * (playerSide ? equation.Value.PlayerAllyMultiplier : equation.Value.EnemyMultiplier);
        }
	}
}
