namespace Ixtarex.Sequences
{
    /// <summary>
    /// Has no state, and constructing it has no side effects.
    /// </summary>
    public class SequenceFileManager : ISequenceFileManager
    {
        public SequenceFileManager()
        {
        }
    }
}
