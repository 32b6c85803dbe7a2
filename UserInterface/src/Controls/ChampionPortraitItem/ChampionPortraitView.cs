/*
 * A champion portrait that adds a centered star component and the hero's element icon to the base
 * checks. Init sets the star alignment and 5 spacing before the base Init, which may refresh at
 * once. RefreshData skips null data, runs the base checks, then looks up the hero definition by
 * HeroID and adds its element icon to mc_element.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.DataProvider;
using UserInterface.Components;
using UserInterface.Controls.StarComponent;
using UserInterface.Utilities;

namespace UserInterface.Controls.ChampionPortraitItem
{
    public class ChampionPortraitView : ChampionPortraitBase
    {
        protected Sprite mc_element;
        protected TextBase tf_level;
        protected CenteredStarComponent mc_starComponent;

        public ChampionPortraitView()
            : base()
        {}

        public override void Init()
        {
            mc_starComponent.Alignment = CenteredStarComponent.EAlign.CENTER;
            mc_starComponent.Distance = 5f;

            base.Init();
        }

        protected override void RefreshData()
        {
            if (_championVO == null)
                return;

            // The base may show a wrong-path message, yet the element lookup below still runs.
            base.RefreshData();

            var heroVO = GameDatabase.Instance.GetHeroDefinition(_championVO.HeroID);

            mc_element.AddChild(new CommonMisc.ElementIcon(heroVO.Element));
        }
    }
}
