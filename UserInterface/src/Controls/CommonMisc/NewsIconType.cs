namespace UserInterface.Controls.CommonMisc
{
    /// <summary>
    /// The kinds of news a red dot (NewsIcon) can stand for.
    /// </summary>
    public enum NewsIconType
    {
    }
}
