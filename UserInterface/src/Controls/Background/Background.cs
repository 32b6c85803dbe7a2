using System.Threading.Tasks;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Components;
using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Controls.Background
{
    /// <summary>
    /// Menu backdrop whose display children are looked up by name in Init, not in the constructor.
    /// </summary>
    public class Background : ContainerBase
    {
        public const float BackgroundOffset = 192f;

        private BackgroundType fbx = BackgroundType.NONE;
        private BitmapBase bg_mobaLoading = null;
        private Sprite bg_seeThrough = null;
        private WorldDisplay mc_vfxHolder = null;
        private VFX vfx_background = null;

        /// <summary>
        /// The backdrop that menus put their mockups beside and ask for their background type; the
        /// last one initialized.
        /// </summary>
        public static Background CURRENT { get; private set; }

        public Background()
        {
            // class initialization is done in Init()
        }

        /// <summary>
        /// Needs children named bg_mobaLoading, bg_seeThrough and mc_vfxHolder of exactly the cast
        /// types, or the casts throw.
        /// </summary>
        protected override void Init()
        {
            // retrieve display children
            bg_mobaLoading = (BitmapBase)GetChildByName("bg_mobaLoading");
            bg_seeThrough = (Sprite)GetChildByName("bg_seeThrough");
            mc_vfxHolder = (WorldDisplay)GetChildByName("mc_vfxHolder");

            // initialize background display children
            bg_mobaLoading.Visible = (false);

            bg_seeThrough.Graphics.Clear();
            bg_seeThrough.Graphics.BeginFill(0x000000, 1f);
            // Solid black at alpha 1 over the sprite's own bounds; it starts hidden.
            bg_seeThrough.Graphics.DrawRect(0, 0, bg_seeThrough.Width, bg_seeThrough.Height);
            bg_seeThrough.Graphics.EndFill();
            bg_seeThrough.Visible = (false);

            CURRENT = this;
        }

        /// <summary>
        /// Keeps the type a menu asks for (MenuBase.RefreshBackground awaits it).
        /// </summary>
        public async Task SetBackground(BackgroundType type)
        {
            fbx = type;
        }

        public void PlayVFX()
        {
            vfx_background.Start();
        }

        public void ReleaseVFX()
        {
            UserInterface.Managers.RootManager.Instance.VfxManager.ReleaseInstance(vfx_background);
        }
    }
}
