namespace Ixtarex.Sequences
{
    /// <summary>
    /// Direction of a flow (control) port: the block is entered through In and left through Out.
    /// </summary>
    public enum ControlType
    {
        In,
        Out
    }
}
