namespace Ixtarex.Sequences
{
    /// <summary>
    /// Represents the method that will handle the state machine's state changed events.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A StateChangedEventArg that contains no event data.</param>
    public delegate void StateChangedDelegate(object sender, StateChangedEventArgs e);
}
