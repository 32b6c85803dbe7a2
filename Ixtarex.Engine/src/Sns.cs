namespace Ixtarex.Engine
{
    /// <summary>
    /// The social networks the native social library logs in to; the values are the native ones.
    /// </summary>
    public enum Sns
    {
        None,
        Facebook,
        Twitter,
        GooglePlus,
        Apple,
        Ixtarex,
    }
}
