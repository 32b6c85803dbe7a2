namespace Ixtarex.Aspects
{
    /// <summary>
    /// The aspects an [Aspect] attribute can name.
    /// </summary>
    public enum Aspects
    {
        UIAspect,
        SOLO,
    }
}
