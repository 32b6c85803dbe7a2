/*
 * Declares a behaviour-tree action block, listed as FaceEnemies under Movement, that holds a
 * character and a blackboard reference plus one static flag shared by every instance. Its Init and
 * Run bodies are empty, so running it does nothing.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Game;
using Ixtarex.Engine.UI.Diagnostics;

namespace Ixtarex.Sequences
{
    [SequenceBlock("FaceEnemies", "Behaviour Tree/Actions/Movement")]
    class BT_Action_FaceEnemies : BT_ActionBlock
    {
        Game.CharacterComponent character;
        Game.BlackBoardComponent BB;
        /// <summary>
        /// Static, so this debug toggle affects every FaceEnemies block at once.
        /// </summary>
        [Debug("AI")]
        public static bool FaceInFormation { set {} }

        static bool faceInFormation;

        public BT_Action_FaceEnemies() { }

        public override void Init(IScriptContext context) { }
        public override void Run(Connection input, IScriptContext context, RunResult result) { }
    }
}
