namespace Ixtarex.Engine
{
    /// <summary>
    /// A component with a bounding box in the world, as visibility culls it.
    /// </summary>
    public interface IBounded
    {
        bool Active { get; }

        AxisBox3 WorldBoundingBox { get; }
    }
}
