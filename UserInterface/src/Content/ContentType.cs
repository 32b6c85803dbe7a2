namespace UserInterface.Content
{
    /// <summary>
    /// The kind of content a view shows (its background follows it): the everyday screens', or a
    /// bingo event's.
    /// </summary>
    public enum ContentType
    {
        Routine,
        BingoEvent,
    }
}
