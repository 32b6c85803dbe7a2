using System.Collections.Generic;

namespace Ixtarex.Sequences
{
    public class RunResult
    {
        public BehaviorTreeFlowResult FlowResult;

        public bool Completed;

        public Connection NextConnection;

        public bool Terminated;

        /// <summary>
        /// The context the block runs in; behaviour-tree nodes find their tree's context through it.
        /// </summary>
        public IScriptContext Context;

        /// <summary>
        /// The value a block computed (an expression's result, for one).
        /// </summary>
        public object Result;

        /// <summary>
        /// The outputs to go on through (a switch's matching case), and the fallback ones.
        /// </summary>
        public List<Connection> Out = new List<Connection>();
        public List<Connection> Default = new List<Connection>();

        /// <summary>
        /// Shorthands for the behaviour-tree outcomes, for <see cref="Return"/>.
        /// </summary>
        public const BehaviorTreeFlowResult Success = BehaviorTreeFlowResult.Success;
        public const BehaviorTreeFlowResult Failure = BehaviorTreeFlowResult.Failure;
        public const BehaviorTreeFlowResult Running = BehaviorTreeFlowResult.Running;

        public RunResult()
        {
        }

        /// <summary>
        /// Defaults are completed true, terminated false and flow result Undefined.
        /// </summary>
        public RunResult(Connection nextConnection, bool completed = true, bool terminated = false, BehaviorTreeFlowResult flowResult = BehaviorTreeFlowResult.Undefined)
        {
            Set(nextConnection, flowResult, completed, terminated);
        }

        /// <summary>
        /// The parameter order differs from the constructor: here the flow result comes second.
        /// </summary>
        public void Set(Connection nextConnection, BehaviorTreeFlowResult flowResult = BehaviorTreeFlowResult.Undefined, bool completed = true, bool terminated = false)
        {
            NextConnection = nextConnection;
            FlowResult = flowResult;
            Completed = completed;
            Terminated = terminated;
        }

        /// <summary>
        /// The block has not finished: the fiber runs it again on its next update.
        /// </summary>
        public void setPending()
        {
            Completed = false;
        }

        /// <summary>
        /// The fiber ends after this block.
        /// </summary>
        public void setTerminate()
        {
            Terminated = true;
        }

        /// <summary>
        /// A behaviour-tree node reports success or failure; the other arguments are the next
        /// connection and the value it leaves.
        /// </summary>
        public void HandleResult(bool success = true, Connection nextConnection = null, object result = null)
        {
            FlowResult = success ? BehaviorTreeFlowResult.Success : BehaviorTreeFlowResult.Failure;
            if (nextConnection != null)
                NextConnection = nextConnection;
            if (result != null)
                Result = result;
        }

        /// <summary>
        /// A behaviour-tree node reports its outcome.
        /// </summary>
        public void Return(BehaviorTreeFlowResult flowResult)
        {
            FlowResult = flowResult;
        }
    }
}
