namespace Ixtarex.Engine.UI.VFX
{
    public class VFXManager
    {
        /// <summary>
        /// Manual needs an explicit ReleaseInstance. The other modes tie release to the animator
        /// reaching clip end or to the effect leaving the stage.
        /// </summary>
        public enum ReleaseMode
        {
            Manual = 0,
            AutoAtClipEnd = 1,
            AutoRemovedFromStage = 2,
        }
        private Ixtarex.Engine.UI.Flash.Media.World world;
        /// <summary>
        /// One list of instances per string key.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Ixtarex.Engine.UI.VFX.VFX>> pools;
        /// <summary>
        /// Keyed by GameObject, so an animator event's object can be mapped back to its VFX.
        /// </summary>
        private System.Collections.Generic.Dictionary<Ixtarex.Engine.UI.Flash.Display.GameObject, Ixtarex.Engine.UI.VFX.VFX> waitingForClipEnd;
        public VFXManager(Ixtarex.Engine.UI.Flash.Media.World world)
        {
        }
        public void Destroy()
        {
        }
        private void Vfx_AddedToStage(object sender, System.EventArgs e)
        {
        }
        private void Vfx_RemovedFromStage(object sender, System.EventArgs e)
        {
        }
        private void AnimatorComponent_EventHandlers(object sender, AnimatorEventArgs e)
        {
        }
        public void ReleaseInstance(Ixtarex.Engine.UI.VFX.VFX vfx)
        {
        }
    }
}
