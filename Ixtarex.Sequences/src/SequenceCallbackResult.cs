namespace Ixtarex.Sequences
{
    /// <summary>
    /// How something a block waited for ended: it went to its end, or it was cut short.
    /// </summary>
    public enum SequenceCallbackResult
    {
        Completed,
        Cancelled
    }
}
