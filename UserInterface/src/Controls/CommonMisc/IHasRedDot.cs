namespace UserInterface.Controls.CommonMisc
{
    /// <summary>
    /// An item that marks something new with a red dot: the dot's asset and whether it shows.
    /// </summary>
    public interface IHasRedDot
    {
        NewsIcon AssetRedDot { set; }

        bool ShowRedDot { set; }
    }
}
