namespace Ixtarex.Sequences
{
    public class ActionBlock : ScriptBlock
    {
        /// <summary>
        /// The action the block stands for ("instance.action" once a state machine is flattened).
        /// </summary>
        public string Action { get; set; }

        /// <summary>
        /// The name of the instance the action runs on.
        /// </summary>
        public new string Instance { get; set; }

        /// <summary>
        /// Run gets the incoming connection and writes its outcome into the result it is given.
        /// </summary>
        public virtual void Run(Connection input, IScriptContext context, RunResult result)
        {
        }

        /// <summary>
        /// Runs again a block that was left pending (<see cref="RunResult.setPending"/>) on the
        /// fiber's next update. By default it runs anew.
        /// </summary>
        public virtual void Resume(Connection input, IScriptContext context, RunResult result)
        {
            Run(input, context, result);
        }
    }
}
