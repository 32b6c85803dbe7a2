namespace Ixtarex.Sequences
{
    /// <summary>
    /// Represents the method that will handle the script context event's.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A ContextEventArg that contains no event data.</param>
    public delegate void ContextEventHandler(object sender, ContextEventArg e);
}
