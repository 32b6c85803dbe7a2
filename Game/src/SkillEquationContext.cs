/*
 * Resolves variable names in skill damage equations to combat stats of the attacker or defender.
 * GetVariableValue and HasVariableValue both go through TryResolve, which strips the side prefix,
 * parses the rest as a Stats.Type and reads the holder's combat-level calculated stats. A name
 * counts as known whenever prefix and stat parse, even if no stats exist.
 */
namespace Game
{
    #region Using Statements
    
    using Game.Util;
    using Ixtarex;
    using Ixtarex.Collections;
    using Ixtarex.Engine;
    
    #endregion
    
    /// <summary>
    /// Input to skill damage equations. T types EquationOwner, so no cast is needed.
    /// </summary>
    internal class SkillEquationContext<T> : IEquationContext
        where T : SkillBaseEquationComponent
    {
        public GameObject Attacker;
        public GameObject Defender;
        public T EquationOwner;

        const string AttackerPrefix = "Attacker_";
        const string DefenderPrefix = "Defender_";

        /// <summary>
        /// "Attacker_&lt;Stat&gt;" / "Defender_&lt;Stat&gt;" (a Stats.Type name): that combat stat of
        /// the attacker's / defender's character; 0 for an object without a character.
        /// </summary>
        public float GetVariableValue(string variableName)
        {
            Game.Stats stats;
            Game.Stats.Type type;
            // Known names whose holder has no stats read as 0f, so a null defender never throws.
            return TryResolve(variableName, out stats, out type) && stats != null ? stats[type] : 0f;
        }

        public bool HasVariableValue(string variableName)
        {
            Game.Stats stats;
            Game.Stats.Type type;
            return TryResolve(variableName, out stats, out type);
        }

        bool TryResolve(string variableName, out Game.Stats stats, out Game.Stats.Type type)
        {
            stats = null;
            type = default(Game.Stats.Type);
            GameObject holder;
            // The prefix match is case-sensitive; any other name returns false, so
            // HasVariableValue reports it unknown.
            if (variableName.StartsWith(AttackerPrefix))
            {
                holder = Attacker;
                variableName = variableName.Substring(AttackerPrefix.Length);
            }
            else if (variableName.StartsWith(DefenderPrefix))
            {
                holder = Defender;
                variableName = variableName.Substring(DefenderPrefix.Length);
            }
            else
            {
                return false;
            }

            // Enum.TryParse without ignoreCase is case-sensitive, and it also accepts a numeric
            // string.
            if (!System.Enum.TryParse(variableName, out type))
            {
                return false;
            }

            // Each missing link (holder, character, Stats, CalculatedStats) leaves stats null but
            // still returns true.
            CharacterComponent character = holder != null ? holder.GetComponent<CharacterComponent>() : null;
            Game.Stats[] calculated = character != null && character.Stats != null ? character.Stats.CalculatedStats : null;
            stats = calculated != null ? calculated[(int)CalculatedStatLevel.Combat] : null;
            return true;
        }
    }
}
