namespace Ixtarex.Engine
{
    /// <summary>
    /// How a curve goes from a key to the next: held, in a straight line, or eased in and out.
    /// </summary>
    public enum CurveInterpolation
    {
        Constant,
        Linear,
        Cubic
    }
}
