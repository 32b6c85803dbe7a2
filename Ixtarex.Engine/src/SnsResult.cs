namespace Ixtarex.Engine
{
    /// <summary>
    /// How a request of the native social library ended.
    /// </summary>
    public enum SnsResult
    {
        Success,
        Error,
        Cancelled,
        NotSent,
    }
}
