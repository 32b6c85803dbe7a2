namespace Ixtarex.Sequences
{
    /// <summary>
    /// Represents the method that will handle the state machine's sub-state machine start/tick/pause/resume/stop events.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A SubStateMachineEventArg that contains no event data.</param>
    public delegate void SubStateMachineDelegate(object sender, SubStateMachineEventArgs e);
}
