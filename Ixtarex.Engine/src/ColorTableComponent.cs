/*
 * Holds a lookup texture loaded from a file name, for the colour-table post effect to read.
 * Setting the file name loads the texture, or clears it on null. Each newly held texture is marked
 * sRGB without mipmaps, and a change to its data reloads it from the same file.
 */
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Component("Graphics/Color table", false)]
    public class ColorTableComponent : Component
    {
        private Texture _Texture;
        private string textureFileName;

        public string TextureFileName
        {
            set
            {
                textureFileName = value;
                UpdateTexture();
            }
        }

        private void UpdateTexture()
        {
            Texture = textureFileName != null ? Texture.Load(textureFileName) : null;
        }

        public Texture Texture
        {
            get { return _Texture; }
            private set
            {
                // The early return keeps the same texture from gaining a second DataChanged
                // handler.
                if (_Texture == value)
                    return;
                _Texture = value;

                if (_Texture != null)
                {
                    _Texture.SRGB = true;
                    _Texture.Mipmap = false;
                    _Texture.DataChanged += (d) => { UpdateTexture(); };
                }
            }
        }
    }
}
