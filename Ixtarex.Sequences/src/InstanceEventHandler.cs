namespace Ixtarex.Sequences
{
    /// <summary>
    /// Represents the method that will handle instance's events.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A InstanceEventArg that contains no event data.</param>
    public delegate void InstanceEventHandler(object sender, InstanceEventArgs e);
}
