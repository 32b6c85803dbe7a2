/*
 * Passes a fixed set of configuration values to a sequence as its variables. Setting SequencePath
 * stores the path in the base component and fills SequenceParameters, reading each value through
 * VariableStringParser from a %name% variable. LoadSequence then loads through the base and writes
 * every stored pair with SetVariable. The path must therefore be set before the load runs, or no
 * parameters are passed.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
    internal class GameSequenceComponent : Ixtarex.Engine.SequenceComponent
    {
        /// <summary>
        /// The parameters given to the sequence: set as its variables once it is loaded.
        /// </summary>
        private Dictionary<string, object> SequenceParameters { get; } = new Dictionary<string, object>();

        protected override void LoadSequence()
        {
            // The base load runs first; the stored variables are then set on the loaded sequence.
            base.LoadSequence();
            foreach (KeyValuePair<string, object> parameter in SequenceParameters)
                SetVariable(parameter.Key, parameter.Value);
        }

        [FileName("Sequence", "*.seq")]
        public override string SequencePath
        {
            set
            {
                base.SequencePath = value;
                // Each key is assigned by index, so setting the path again replaces the values
                // rather than adding duplicate keys.
                this.SequenceParameters["facebook_appid"] = VariableStringParser.ParseString("%cm_fb_id%");
                this.SequenceParameters["earning_currency_gold"] = VariableStringParser.ParseString("%cm_earning_currency_gold%");
                this.SequenceParameters["earning_currency_gems"] = VariableStringParser.ParseString("%cm_earning_currency_gems%");
                this.SequenceParameters["earning_currency_online"] = VariableStringParser.ParseString("%cm_earning_currency_online%");
                this.SequenceParameters["earning_currency_customorpromo"] = VariableStringParser.ParseString("%cm_earning_currency_customorpromo%");
                this.SequenceParameters["purchase_group"] = VariableStringParser.ParseString("%cm_purchase_group%");
                this.SequenceParameters["server_types"] = VariableStringParser.ParseString("%cm_server_types%");
                this.SequenceParameters["server_types_custom"] = VariableStringParser.ParseString("%cm_server_types_custom%");
            }
        }
    }
}
