namespace Ixtarex.Engine.UI.VFX
{
    /// <summary>
    /// Display node for one effect file's instances. By default it pre-pools one instance and
    /// releases each at clip end.
    /// </summary>
    public class VFXPool : Ixtarex.Engine.UI.Flash.Media.WorldDisplay, Ixtarex.Aspects.IFastAccess
    {
        private string filename;
        private bool autoReleaseAtClipEnd;
        private int instancesToPrePool;
        /// <summary>
        /// Keyed by GameObject, so animator events can be traced back to the VFX that raised them.
        /// </summary>
        private System.Collections.Generic.Dictionary<Ixtarex.Engine.UI.Flash.Display.GameObject, Ixtarex.Engine.UI.VFX.VFX> waitingForClipEnd;
        /// <summary>
        /// A HashSet, so an instance queued for release twice is held only once.
        /// </summary>
        private System.Collections.Generic.HashSet<Ixtarex.Engine.UI.VFX.VFX> releaseSet;
        /// <summary>
        /// Static, so the fast-access token map is shared by all pools.
        /// </summary>
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        public VFXPool(string filename, int instancesToPrePool = 1, bool autoReleaseAtClipEnd = true)
        {
        }
        private void AddedToStageHandler(object sender, System.EventArgs e)
        {
        }
        private void RemovedFromStageHandler(object sender, System.EventArgs e)
        {
        }
        private void Clear()
        {
        }
        public override void Advance(ref System.TimeSpan dt)
        {
        }
        private void AnimatorEventHandler(object sender, AnimatorEventArgs e)
        {
        }
        public void ReleaseInstance(Ixtarex.Engine.UI.VFX.VFX vfx)
        {
        }
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
