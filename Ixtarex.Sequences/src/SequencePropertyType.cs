namespace Ixtarex.Sequences
{
    /// <summary>
    /// Direction of a data port: Input reads a value, Output hands one on.
    /// </summary>
    public enum SequencePropertyType
    {
        Input,
        Output
    }
}
