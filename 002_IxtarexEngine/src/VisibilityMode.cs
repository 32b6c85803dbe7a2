namespace Ixtarex.Engine
{
    /// <summary>
    /// How a visible set detector tracks what it sees; set from templates as a number.
    /// </summary>
    public enum VisibilityMode
    {
    }
}
