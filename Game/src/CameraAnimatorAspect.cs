using Ixtarex.Aspects;

namespace Game
{
    /// <summary>
    /// The aspect woven into the camera animator's members (CameraAnimatorComponent).
    /// </summary>
    class CameraAnimatorAspect : Aspect
    {
    }
}
