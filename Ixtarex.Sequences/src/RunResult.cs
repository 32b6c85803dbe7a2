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

        /// <summary>
        /// What the block running next is told: a method block calls its method only on Continue.
        /// </summary>
        public ScriptCommand Command;

        /// <summary>
        /// No result: a method handing it back routes nothing.
        /// </summary>
        public static readonly RunResult Empty = new RunResult();

        public RunResult()
        {
        }

        /// <summary>
        /// A result telling the next block <paramref name="command"/>, with the value (or the
        /// outputs) it carries.
        /// </summary>
        public RunResult(ScriptCommand command, object result = null)
        {
            Command = command;
            Result = result;
            Completed = true;
        }

        /// <summary>
        /// The result of a member (a called method) handed on within <paramref name="sequence"/>:
        /// a completed copy of it.
        /// </summary>
        public static RunResult CreateMemberRunResult(Sequence sequence, RunResult result)
        {
            var memberResult = new RunResult(result.Command, result.Result) { Context = result.Context };
            memberResult.Out.AddRange(result.Out);
            return memberResult;
        }

        /// <summary>
        /// The first value the result carries: the first item of a collection, else the value itself.
        /// </summary>
        public object First()
        {
            var items = Result as System.Collections.IEnumerable;
            if (items == null || Result is string)
                return Result;
            foreach (object item in items)
                return item;
            return null;
        }

        /// <summary>
        /// Goes on through <paramref name="connection"/> too; the port is handed back to take a value.
        /// </summary>
        public Connection Add(Connection connection)
        {
            Out.Add(connection);
            return connection;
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
        /// The handle a waiting block waits on; see <see cref="Wait"/>.
        /// </summary>
        public System.Threading.WaitHandle WaitHandle;

        /// <summary>
        /// The block has not finished: the fiber goes on past it once <paramref name="handle"/> is set.
        /// </summary>
        public void Wait(System.Threading.WaitHandle handle)
        {
            WaitHandle = handle;
            Completed = false;
        }

        /// <summary>
        /// The block's run hands <paramref name="value"/> out on <paramref name="property"/>.
        /// </summary>
        public void SetProperties(SequenceProperty property, PropertyValue value)
        {
            property.SetValue(value.Value);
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
