namespace Ixtarex.Engine
{
    /// <summary>
    /// A volume of the scene that influences what is inside it: fully within its inner part, fading
    /// out to nothing at its border.
    /// </summary>
    public interface Volume
    {
        /// <summary>
        /// How much a point is influenced, from 0 (outside) to 1 (inside the inner part).
        /// </summary>
        float GetInfluenceFactor(Vector3 position);
    }
}
