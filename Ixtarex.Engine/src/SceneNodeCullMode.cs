namespace Ixtarex.Engine
{
    /// <summary>
    /// How a scene node is culled for visibility; crosses to the native scene node as its int value.
    /// </summary>
    public enum SceneNodeCullMode
    {
    }
}
