namespace Ixtarex.Sequences
{
    /// <summary>
    /// A class that sequence blocks may script (ComponentBlock offers the scriptable component
    /// types by it).
    /// </summary>
    public interface IScriptable
    {
    }
}
