namespace Ixtarex.Engine
{
    /// <summary>
    /// How the bloom blur kernels are sampled against what the shaders can take.
    /// </summary>
    public enum BloomSampling
    {
        High,
        FIT_WIDTH_KERNEL_DIMENSION,
        USE_SPECIFIED_SAMPLE_COUNT
    }
}
