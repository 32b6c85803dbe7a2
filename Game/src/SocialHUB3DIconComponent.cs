/*
 * Social hub component for a 3D icon. It is set up with a caption text, an icon image path, a
 * material, and the names of the material's texture and alpha-texture parameters. It keeps a HUD
 * reference and two bitmap fields, one for diffuse data and one for alpha data.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
    [KeepInHeadlessMode(false)]
    [Component("SocialHUB/SocialHUB3DIcon")]
    class SocialHUB3DIconComponent : Component
    {
        private string _Text = null;
        public string Text { set {} }

        private string _IconPath = null;
        /// <summary>
        /// The FileName filter restricts picked icon files to the *.png pattern.
        /// </summary>
        [FileName("All", "*.png")]
        public string IconPath { set { } }

        private MaterialComponent _Material = null;
        public MaterialComponent Material { set { } }

        private string _TextureMaterialParameter = null;
        public string TextureMaterialParameter { set { } }

        private string _AlpaTextureMaterialParameter = null;
        public string AlphaTextureMaterialParameter { set { } }

        private HudComponent hud;
        private BitmapData diffuse;
        private BitmapData alpha;

        protected override void OnCreate()
        {

        }
        protected override void OnDestroy()
        {
            
        }
        public override void OnActivate()
        {

        }

        private void SetTextures()
        {

        }
    }
}
