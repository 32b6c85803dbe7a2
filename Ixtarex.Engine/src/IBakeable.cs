namespace Ixtarex.Engine
{
    /// <summary>
    /// A component that precomputes data from its scene (lightmaps, batches, navigation meshes,
    /// file lists).
    /// </summary>
    public interface IBakeable
    {
        bool UseBaseFileName { set; }

        bool IsDirty { get; }

        void Bake();
    }
}
