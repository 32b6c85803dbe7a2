namespace Ixtarex.Engine
{
    /// <summary>
    /// How a chat operation (joining or leaving a room) ended.
    /// </summary>
    public enum ChatOperationResult
    {
        Success,
        Failed,
    }
}
