namespace Ixtarex.Sequences
{
    /// <summary>
    /// Represents the method that will handle triggered events.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A EventTriggeredEventArg that contains no event data.</param>
    public delegate void EventTriggeredEventHandler(object sender, EventTriggeredEventArgs e);
}
