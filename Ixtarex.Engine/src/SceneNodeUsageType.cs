namespace Ixtarex.Engine
{
    /// <summary>
    /// What a scene node is used for; crosses to the native scene-node user data as its int value.
    /// </summary>
    public enum SceneNodeUsageType
    {
    }
}
