namespace Ixtarex.Engine
{
    /// <summary>
    /// The state of a scene, as its hash sum sees it: a version changed on every edit.
    /// </summary>
    public class SceneState
    {
        public int version;
    }
}
