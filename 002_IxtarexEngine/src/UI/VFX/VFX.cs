namespace Ixtarex.Engine.UI.VFX
{
    /// <summary>
    /// Effect instance handed out and taken back through ReleaseInstance on VFXManager and VFXPool.
    /// </summary>
    public class VFX : Ixtarex.Engine.UI.Flash.Media.WorldObject, Ixtarex.Aspects.IFastAccess
    {
        private string filename;
        /// <summary>
        /// Static, so one fast-access token map is shared by every VFX instance.
        /// </summary>
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        public bool Loop
        { set { } }
        public float Time
        { set { } }
        public Ixtarex.Engine.EmbeddedAnimatorComponent AnimatorComponent
        { get; }
        public string Filename
        { get; protected set; }
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
