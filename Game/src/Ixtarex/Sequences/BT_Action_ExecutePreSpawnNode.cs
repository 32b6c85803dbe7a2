/*
 * Pre-spawn action block with two editor switches, one for leaving the node when hit and one for
 * knockback immunity between nodes, each backed by a private flag. It holds the character, its
 * animator, the blackboard and the current pre-spawn animation data, plus flags and a duration for
 * the node in progress. OnDamageReceived has the shape of a damage event handler.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
    [SequenceBlock("Execute Pre-spawn Node", "Behaviour Tree/Actions/PreSpawn")]
    class BT_Action_ExecutePreSpawnNode : BT_ActionBlock
    {
        [BlockProperty]
        public bool LeaveNodeWhenHit { set {} }
        [BlockProperty]
        public bool ImmuneToKnockbackBetweenNodes { set {} }

        bool leaveWhenHit;
        bool immuneToKnockback;

        Game.CharacterComponent charComp;
        Game.CharacterAnimatorComponent characterAnimator;
        Game.BlackBoardComponent BB;
        Game.IPreSpawnAnimationData node;

        bool mustLeaveNode;
        bool hasArrived;

        float nodeDuration;

        public BT_Action_ExecutePreSpawnNode() { }

        public override void Init(IScriptContext context) { }
        public override void OnStop(IScriptContext context) { }
        public override void Run(Connection input, IScriptContext context, RunResult result) { }

        void OnDamageReceived(object sender, Game.DamageReceivedEventArgs e) { }
        void LeaveNode() { }
    }
}
