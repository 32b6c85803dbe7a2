namespace Ixtarex.Sequences
{
    /// <summary>
    /// Set of possible locations for a variable.
    /// </summary>
    public enum VariableContext
    {
        /// <summary>
        /// Extern is the default value, but IScriptContext defaults to Sequence.
        /// </summary>
        Extern,
        Global,
        Sequence,
        Fiber,
        SubStateMachine,
        Local,
        Script
    }
}
