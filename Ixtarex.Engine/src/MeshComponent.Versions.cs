namespace Ixtarex.Engine
{
    public partial class MeshComponent
    {
        /// <summary>
        /// Set on a mesh that the China version of its character does not show.
        /// </summary>
        public bool DisableRenderChina { get; set; }

        /// <summary>
        /// Set on a mesh that the low-end version of its character does not show.
        /// </summary>
        public bool DisableRenderLowEnd { get; set; }
    }
}
