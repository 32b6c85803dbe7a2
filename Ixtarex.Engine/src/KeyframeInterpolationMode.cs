namespace Ixtarex.Engine
{
    /// <summary>
    /// How a cinematic track goes from a keyframe to the next: None and Bezier_2nd hold the value,
    /// StepConstant holds it as a step, Bezier_3rd eases toward the next keyframe.
    /// </summary>
    public enum KeyframeInterpolationMode
    {
        None,
        StepConstant,
        Bezier_2nd,
        Bezier_3rd
    }
}
