namespace Ixtarex.Sequences
{
    /// <summary>
    /// Represents the method that will handle link's used events.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A LinkUsedEventArg that contains no event data.</param>
    public delegate void LinkUsedEventHandler(object sender, LinkUsedEventArg e);
}
