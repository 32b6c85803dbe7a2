/*
 * Pre-spawn action that finds the PreSpawnComponent reachable from its character's object and
 * stores the GameObject of one of its animation nodes on the blackboard under EnterNode. Run
 * reports Success only when a node was stored. It reports Failure when the character component,
 * the PreSpawnComponent or the chosen node is missing, logging the runtime's name in the first
 * case.
 */
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
    [SequenceBlock("Find next node", "Behaviour Tree/Actions/PreSpawn")]
    class BT_Action_FindNextNode : BT_ActionBlock
    {
        [BlockPropertyAttribute]
        public bool UseRandomNode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                useRandomNode = value;
            }
        }

        bool useRandomNode;
        CharacterComponent charComp;
        BlackBoardComponent BB;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BT_Action_FindNextNode()
        {
            useRandomNode = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init(IScriptContext context)
        {
            charComp = context.runtime.GetComponent<CharacterComponent>();
            BB = context.runtime.GetComponentRecursive<BlackBoardComponent>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Run(Connection input, IScriptContext context, Ixtarex.Sequences.RunResult result)
        {
            if (charComp == null)
            {
                result.Return(RunResult.Failure);
                Ixtarex.Log.Info(context.runtime.Name + "- CharCmp is Null");
                return;
            }

            PreSpawnComponent grid = charComp.GameObject.GetComponentRecursive<PreSpawnComponent>();

            if (grid != null)
            {
                // UseRandomNode set to true takes PreSpawnAnimationLinkedData; false, the
                // constructor's default, takes PreSpawnAnimationEntryNode.
                IPreSpawnAnimationData node = useRandomNode ? grid.PreSpawnAnimationLinkedData : grid.PreSpawnAnimationEntryNode;
                if (node != null)
                {
                    AddNodeToBlackBoard(node);
                    result.Return(RunResult.Success);
                    return;
                }
            }         

            result.Return(RunResult.Failure);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void AddNodeToBlackBoard(IPreSpawnAnimationData node)
        {
            BB.AddOrUpdate(BlackBoardComponent.Keys.EnterNode, node.GameObject);
        }
    }
}
