namespace Ixtarex.Engine.UI.VFX
{
    /// <summary>
    /// A display object that plays an effect file at a place of its own and releases it again.
    /// </summary>
    public interface IVFXPlayable
    {
        void PlayVFX(string filename, float posX = 0, float posY = 0, float scale = 100, float rotationX = 0, float rotationY = 0, VFXManager vfxManager = null);

        void ReleaseVFX();
    }
}
