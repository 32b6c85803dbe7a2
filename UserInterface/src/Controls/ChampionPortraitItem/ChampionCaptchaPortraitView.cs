/*
 * Shows a champion portrait with a selection state and an element icon on top of the base
 * portrait's checks. The constructor detaches mc_selected from its parent and asserts that this
 * worked, and Init hides it before the base Init may refresh. RefreshData looks up the hero's
 * definition by HeroID and adds an icon for its element into mc_element.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Controls.ChampionPortraitItem
{
    public class ChampionCaptchaPortraitView : ChampionPortraitBase
    {
        /// <summary>
        /// Write-only: true sets Visible on both the selected icon and mc_selected, and false
        /// clears it on both.
        /// </summary>
        public bool IsSelected
        {
            set
            {
                // Selected
                if (value)
                {
                    mc_selectedIcon.Visible = true;
                    mc_selected.Visible = true;
                }
                else
                {
                    mc_selectedIcon.Visible = false;
                    mc_selected.Visible = false;
                }
            }
        }

        protected Sprite mc_element;
        protected TextBase tf_level;

        BitmapBase mc_selectedIcon;
        Sprite mc_selected;

        public ChampionCaptchaPortraitView()
            : base()
        {
            Ixtarex.Log.Assert(mc_selected.RemoveFromParent(), "Failed to remove child on ChampionCaptchaPortraitView");
        }

        public override void Init()
        {
            mc_selected.Visible = false;

            base.Init();
        }
        protected override void RefreshData()
        {
            // Returning here means a null champion never reaches the base check that would show
            // the empty-champion message.
            if (_championVO == null)
                return;

            base.RefreshData();

            var heroVO = GameDatabase.Instance.GetHeroDefinition(_championVO.HeroID);

            mc_element.AddChild(new CommonMisc.ElementIcon(heroVO.Element));
        }
    }
}
