namespace Ixtarex.Sequences
{
    /// <summary>
    /// Represents the method that will handle connection's events.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A ConnectionEventArg that contains no event data.</param>
    public delegate void ConnectionEventHandler(object sender, ConnectionEventArgs e);
}
