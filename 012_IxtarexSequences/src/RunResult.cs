namespace Ixtarex.Sequences
{
    public class RunResult
    {
        public BehaviorTreeFlowResult FlowResult;

        public bool Completed;

        public Connection NextConnection;

        public bool Terminated;

        public RunResult()
        {
        }

        /// <summary>
        /// Defaults are completed true, terminated false and flow result Undefined.
        /// </summary>
        public RunResult(Connection nextConnection, bool completed = true, bool terminated = false, BehaviorTreeFlowResult flowResult = BehaviorTreeFlowResult.Undefined)
        {
        }

        /// <summary>
        /// The parameter order differs from the constructor: here the flow result comes second.
        /// </summary>
        public void Set(Connection nextConnection, BehaviorTreeFlowResult flowResult = BehaviorTreeFlowResult.Undefined, bool completed = true, bool terminated = false)
        {
        }

        public void setPending()
        {
        }

        public void setTerminate()
        {
        }
    }
}
