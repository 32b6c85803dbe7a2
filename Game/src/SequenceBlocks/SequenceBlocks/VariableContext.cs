/*
 * Sequence blocks that save and load a named value in a variable context. The abstract base holds
 * the name and the In, Out and Context ports. Commit takes its value from the owner's
 * SkillComponent when there is one, using its Committed variable context, and otherwise from
 * ContextConnection. It stores the value under VariableName. Restore reads that name back into
 * ContextConnection. Both do nothing when VariableName is null, and neither sets a next
 * connection.
 */
using System;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks.SequenceBlocks;

abstract class SkillVariableContextBlock : ActionBlock
{
    private string variableName;
    public Connection InConnection { get; private set; }
    public Connection OutConnection { get; private set; }
    public Connection ContextConnection { get; private set; }

    [BlockProperty]
    public string VariableName { get { return variableName; } set { variableName = value; OnChanged(); } }

    public SkillVariableContextBlock() {}
}

[SequenceBlock("Commit To Context", "Skills")]
class SkillCommitToVariableContextBlock : SkillVariableContextBlock
{
    public override string Text => "Commit To Variable Context \"" + (VariableName ?? "") + "\"";

    public Connection setConnection;

    public SkillCommitToVariableContextBlock() {}

    public override async void Run(Connection input, IScriptContext context, RunResult result)
    {
        if (VariableName != null)
        {
            // Checked only when a name is set. The check throws even when a SkillComponent would
            // supply the value.
            if (ContextConnection == null)
                throw new Exception("Context connection is undefined");

            // Get skill and set it directly from skill
            var skill = context.GetScriptOwner().GetGameObjectComponent(typeof(SkillComponent).Name) as SkillComponent;
            object value = null;
            // A SkillComponent on the owner takes precedence, and ContextConnection is used only
            // when there is none.
            if(skill != null)
            {
                var contextBlockFromSkill = skill.GetVariableContext(DeliveryContextVariable.Committed);
                VariableContext valueAsContext;
                if ((valueAsContext = contextBlockFromSkill.Data as VariableContext) != null)
                {
                    // A VariableContext is stored as the result of its Snapshot() call rather than
                    // as the context object itself. Any other data is stored as it is.
                    value = valueAsContext.Snapshot();
                }
                else
                {
                    value = contextBlockFromSkill.Data;
                }
            }
            else
            {
                var connection = ContextConnection.Value;
                VariableContext valueAsContext;
                if ((valueAsContext = connection as VariableContext) != null)
                {
                    value = valueAsContext.Snapshot();
                }
                else
                {
                    value = connection;
                }
            }
            setConnection.GetVariableContext().SetVariable(VariableName, value);
        }
    }
}

[SequenceBlock("Restore From Context", "Skills")]
class SkillRestoreFromVariableContextBlock : SkillVariableContextBlock
{
    private Connection getConnection;

    public override string Text => "Restore From Variable Context \"" + (VariableName ?? "") + "\"";

    public SkillRestoreFromVariableContextBlock() {}

    public override async void Run(Connection input, IScriptContext context, RunResult result)
    {
        if (VariableName != null)
        {
            var value = getConnection.GetVariableContext().GetVariable(VariableName);
            // Whatever is stored under the name, including null, is written to ContextConnection.
            ContextConnection.Value = value;
        }
    }
}
