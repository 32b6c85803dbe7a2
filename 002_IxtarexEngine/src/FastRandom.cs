namespace Ixtarex.Engine
{
    /// <summary>
    /// The engine's random source.
    /// </summary>
    public class FastRandom
    {
    }
}
