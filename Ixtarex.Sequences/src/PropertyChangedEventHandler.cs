namespace Ixtarex.Sequences
{
    /// <summary>
    /// Represents the method that will handle property's events.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A PropertyChangedEventArg that contains no event data.</param>
    public delegate void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e);
}
