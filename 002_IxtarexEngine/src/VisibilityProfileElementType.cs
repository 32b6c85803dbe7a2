namespace Ixtarex.Engine
{
    /// <summary>
    /// Which element a visibility floor takes its profile from; set from templates as a number.
    /// </summary>
    public enum VisibilityProfileElementType
    {
    }
}
