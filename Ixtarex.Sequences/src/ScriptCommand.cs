namespace Ixtarex.Sequences
{
    /// <summary>
    /// What a run result tells the block running next: a method block calls its method only on Continue.
    /// </summary>
    public enum ScriptCommand
    {
        Continue
    }
}
