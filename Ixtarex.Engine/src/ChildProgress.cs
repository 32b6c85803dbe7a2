namespace Ixtarex.Engine
{
    /// <summary>
    /// Progress is reported as a float through the ActionProgress base.
    /// </summary>
    public class ChildProgress : ActionProgress<float>
    {
        public ChildProgress(System.Action<float> action)
            : base(action)
        {
        }
    }
}
