namespace Ixtarex.Sequences
{
    /// <summary>
    /// A value that keeps a state of its own in the script, which a method block resets and hands on.
    /// </summary>
    public interface IStateAware<T>
    {
        AbstractSequenceProperty<T> State { get; }
    }
}
