namespace UserInterface.Controls.CommonMisc
{
    /// <summary>
    /// A display object that carries a red dot (NewsIcon) and shows or hides it.
    /// </summary>
    public interface IHasRedDot
    {
        NewsIcon AssetRedDot { set; }

        bool ShowRedDot { set; }
    }
}
