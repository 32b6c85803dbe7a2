namespace Ixtarex.Sequences
{
    /// <summary>
    /// Represents the method that will handle link's events.
    /// </summary>
    /// <param name="sender">The soucee of the event.</param>
    /// <param name="e">A LinkEventArg that contains no event data.</param>
    public delegate void LinkEventHandler(object sender, LinkEventArgs e);
}
