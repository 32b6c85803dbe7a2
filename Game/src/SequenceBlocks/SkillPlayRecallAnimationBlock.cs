/*
 * Plays a recall animation on the script owner's SkillComponent. Init finds the component and
 * asserts that it exists. Run plays the animation at the configured index and continues to
 * OutConnection.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks;

[SequenceBlock("Play Recall Animation", "Skills")]
public class SkillPlayRecallAnimationBlock : ActionBlock
{
    int recallAnimationIndex;

    SkillComponent skill;

    [BlockProperty]
    public int RecallAnimationIndex 
    { 
        set 
        { 
            OnChanged();
            recallAnimationIndex = value;
        } 
    }

    public Connection InConnection { get; private set; }
    public Connection OutConnection { get; private set; }

    public override string Text => "Play Recall Animation";
    
    public SkillPlayRecallAnimationBlock() {}
    
    public override void Init(IScriptContext context)
    {
        // Resolved once per Init. Run uses this reference and needs Init(context) to have run
        // first.
        skill = context.GetScriptOwner().GetGameObjectComponent(typeof(SkillComponent).Name) as SkillComponent;
        
        Ixtarex.Log.Assert(skill != null, $"PlayRecallAnimationBlock cannot find SkillComponent on {context.GetScriptOwner().GetGameObjectName()} - required for skill recall functionality", "Logic");
    }
    
    public override void Run(Connection input, IScriptContext context, RunResult result)
    {
        skill.PlaySkillAnimation(recallAnimationIndex);
        result.NextConnection = OutConnection;
    }
}
