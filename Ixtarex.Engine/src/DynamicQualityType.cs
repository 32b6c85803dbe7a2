namespace Ixtarex.Engine
{
    /// <summary>
    /// The simulation quality a dynamic rigid body asks for: Spiky moves freely, Stable settles
    /// as debris.
    /// </summary>
    public enum DynamicQualityType
    {
        Spiky,
        Stable
    }
}
