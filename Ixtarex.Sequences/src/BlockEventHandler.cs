namespace Ixtarex.Sequences
{
    /// <summary>
    /// Represents the method that will handle block's events.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A BlockEventArg that contains no event data.</param>
    public delegate void BlockEventHandler(object sender, BlockEventArgs e);
}
