namespace Ixtarex.Engine
{
    /// <summary>
    /// How a rigid body follows its object's animation: not at all, hard (keyframed, with or
    /// without contact reports) or soft (pulled toward it).
    /// </summary>
    public enum RigidBodyAnimationMode
    {
        None,
        HardAnimated,
        HardAnimatedReporting,
        SoftAnimated
    }
}
