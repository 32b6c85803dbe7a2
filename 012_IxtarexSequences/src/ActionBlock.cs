namespace Ixtarex.Sequences
{
    public abstract class ActionBlock : ScriptBlock
    {
        /// <summary>
        /// Run gets the incoming connection and writes its outcome into the result it is given.
        /// </summary>
        public virtual void Run(Connection input, IScriptContext context, RunResult result)
        {
        }
    }
}
