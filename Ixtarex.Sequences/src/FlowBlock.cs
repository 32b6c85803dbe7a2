using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// The decorator and composite blocks in this library derive from this class.
    /// </summary>
    public abstract class FlowBlock : ActionBlock
    {
        private string description;

        [BlockProperty]
        public string Description { set { } }

        /// <summary>
        /// Where the flow through this block splits into several branches, and where they meet again.
        /// </summary>
        public Connection SplitConnection { get; set; }

        public Connection ConvergenceConnection { get; set; }

        public override void Init()
        {
        }

        /// <summary>
        /// The links from a port to the children of this node, lower priority first.
        /// </summary>
        protected List<Link> Children(Connection outConnection)
        {
            return outConnection.LinksList.Where(l => l.Source == outConnection).OrderBy(l => l.Priority).ToList();
        }

        /// <summary>
        /// Runs one child in the tree's context and gives its outcome: a child still pending is
        /// running, and a block that reports no outcome has succeeded.
        /// </summary>
        protected BehaviorTreeFlowResult RunChild(Link link, IScriptContext context, RunResult result)
        {
            BehaviorTreeContext treeContext = BehaviorTreeContext.Of(result.Context ?? context);
            RunResult childResult = new RunResult(null) { Context = treeContext };

            if (Sequence != null)
                Sequence.DebugContext.OnLinkUsed(link, context);

            ActionBlock child = link.Target.Block as ActionBlock;
            if (child != null)
                child.Run(link.Target, treeContext, childResult);

            if (!childResult.Completed)
                return BehaviorTreeFlowResult.Running;
            return childResult.FlowResult == BehaviorTreeFlowResult.Undefined ? BehaviorTreeFlowResult.Success : childResult.FlowResult;
        }

        /// <summary>
        /// Runs the children in order while they give <paramref name="passOn"/>: the first child
        /// giving anything else gives the node's result; when all give it, so does the node.
        /// </summary>
        protected void RunChildrenWhile(BehaviorTreeFlowResult passOn, Connection outConnection, IScriptContext context, RunResult result)
        {
            foreach (Link child in Children(outConnection))
            {
                BehaviorTreeFlowResult childResult = RunChild(child, context, result);
                if (childResult != passOn)
                {
                    Report(result, childResult);
                    return;
                }
            }
            Report(result, passOn);
        }

        /// <summary>
        /// Runs the decorated child; a decorator without a child fails.
        /// </summary>
        protected BehaviorTreeFlowResult RunSingleChild(Connection outConnection, IScriptContext context, RunResult result)
        {
            Link child = Children(outConnection).FirstOrDefault();
            return child != null ? RunChild(child, context, result) : BehaviorTreeFlowResult.Failure;
        }

        /// <summary>
        /// Reports the node's outcome; a running node stays pending, so its fiber runs it again on
        /// the next update.
        /// </summary>
        protected static void Report(RunResult result, BehaviorTreeFlowResult value)
        {
            result.FlowResult = value;
            if (value == BehaviorTreeFlowResult.Running)
                result.setPending();
        }
    }
}
