namespace Ixtarex.Engine
{
    /// <summary>
    /// How the engine uses a visibility floor's profile; set from templates as a number.
    /// </summary>
    public enum VisibilityProfileMode
    {
    }
}
