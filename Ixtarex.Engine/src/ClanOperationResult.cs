namespace Ixtarex.Engine
{
    /// <summary>
    /// How a clan operation of ClanComponent ended.
    /// </summary>
    public enum ClanOperationResult
    {
        Success,
        Failed,
        Timeout,
        Busy,
        ClanFull,
        InvalidRequest,
        LoginNotFound,
        ServerError,
    }
}
