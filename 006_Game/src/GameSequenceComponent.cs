using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
    internal class GameSequenceComponent : Ixtarex.Engine.SequenceComponent
    {
        [FileName("Sequence", "*.seq")]
        public override string SequencePath
        {
            set
            {
                // The base setter runs first, so the parameters go on the Sequence as it stands
                // once the path is set. Setting the path again refills all eight entries.
                base.SequencePath = value;
                this.Sequence.SequenceParameters["facebook_appid"] = VariableStringParser.ParseString("%cm_fb_id%");
                this.Sequence.SequenceParameters["earning_currency_gold"] = VariableStringParser.ParseString("%cm_earning_currency_gold%");
                this.Sequence.SequenceParameters["earning_currency_gems"] = VariableStringParser.ParseString("%cm_earning_currency_gems%");
                this.Sequence.SequenceParameters["earning_currency_online"] = VariableStringParser.ParseString("%cm_earning_currency_online%");
                this.Sequence.SequenceParameters["earning_currency_customorpromo"] = VariableStringParser.ParseString("%cm_earning_currency_customorpromo%");
                this.Sequence.SequenceParameters["purchase_group"] = VariableStringParser.ParseString("%cm_purchase_group%");
                this.Sequence.SequenceParameters["server_types"] = VariableStringParser.ParseString("%cm_server_types%");
                this.Sequence.SequenceParameters["server_types_custom"] = VariableStringParser.ParseString("%cm_server_types_custom%");
            }
        }
    }
}
