namespace Ixtarex.Engine.UI.Flash.Display
{
    /// <summary>
    /// What a sprite's PlayAnimation does with a clip's animation: plays it, or holds the clip still.
    /// </summary>
    public enum AnimationController
    {
        Play,
        Idle
    }
}
