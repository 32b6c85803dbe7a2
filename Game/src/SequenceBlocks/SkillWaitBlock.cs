/*
 * A wait block tied to the end of a skill. Init(context) finds the owner's SkillComponent. When
 * SkillEndShouldInterrupt is set, Run subscribes to OnSkillFinished and terminates. When the skill
 * finishes, the handler continues through OutConnection. When the flag is off, Run sets no next
 * connection.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks;

[SequenceBlock("Simple Wait", "Skills/Waits")]
class SkillWaitBlock : ActionBlock
{
    bool skillEndShouldInterrupt;
    
    SkillComponent skill;
    
    [BlockProperty]
    public bool SkillEndShouldInterrupt 
    { 
        set 
        { 
            OnChanged();
            skillEndShouldInterrupt = value;
        } 
    }

    public Connection InConnection { get; private set; }
    public Connection OutConnection { get; private set; }
    

    SequenceProperty<float> timeProperty;
    
    public event EventTriggeredEventHandler EventTriggered;
    
    public SkillWaitBlock() {}

    public override void Init()
    {
        // Creates the control ports that Run and OnSkillEnded use for OutConnection.
        InConnection = AddControlPort(ControlType.In, new Connection("In"));
        OutConnection = AddControlPort(ControlType.Out, new Connection("Out"));
    }
    
    public override void Init(IScriptContext context)
    {
        skill = context.GetScriptOwner().GetGameObjectComponent(typeof(SkillComponent).Name) as SkillComponent;
    }

    public override void Run(Connection input, IScriptContext context, RunResult result)
    {
        if (skillEndShouldInterrupt)
        {
            // Each Run with the flag set adds one subscription, and the handler removes it when
            // the skill finishes.
            skill.OnSkillFinished += OnSkillEnded;
            // This run ends here: the skill's end goes on through Out.
            result.setTerminate();
        }
    }

    void OnSkillEnded(object sender, SkillFinishedEventArgs e)
    {
        // Unsubscribing first makes the handler fire once per subscription, so a later skill end
        // does not trigger Out again.
        skill.OnSkillFinished -= OnSkillEnded;
        EventTriggered?.Invoke(this, new EventTriggeredEventArgs(OutConnection, null, new Dictionary<Connection, object>()));
    }
}
