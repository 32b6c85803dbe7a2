namespace Ixtarex.Sequences
{
    /// <summary>
    /// Behavior Tree result flow.
    /// </summary>
    public enum BehaviorTreeFlowResult
    {
        /// <summary>
        /// Default value is Success, the first member.
        /// </summary>
        Success,
        Failure,
        Running,
        Undefined,
    }
}
