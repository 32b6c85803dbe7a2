using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Registered as "AttackCurrentTarget", not by its class name, so graphs refer to it by that
    /// name.
    /// </summary>
    [SequenceBlock("AttackCurrentTarget", "Behaviour Tree/Actions/Combat")]
    class BT_Action_AttackTarget : BT_ActionBlock
    {
        /// <summary>
        /// Write-only block property; the stopInRange field holds the flag.
        /// </summary>
        [BlockProperty]
        public bool StopInRange { set {} }

        Game.BlackBoardComponent BB;
        Game.CharacterComponent charComp;
        Game.HudComponent hud;

        bool stopInRange;

        public BT_Action_AttackTarget() { }

        public override void Init(IScriptContext context) { }
        public override void Run(Connection input, IScriptContext context, RunResult result) { }
    }
}
