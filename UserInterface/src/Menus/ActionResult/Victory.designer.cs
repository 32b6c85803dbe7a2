using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Menus.ActionResult.Controls;

namespace UserInterface.Menus.ActionResult
{
    /// <summary>
    /// Designer code for Victory: the children of the screen's timeline that it names, found by name.
    /// </summary>
    public partial class Victory
    {
        // Buttons (next and mode are the button holder's, where the screen shows or hides them)
        private BitmapBase mc_levelUpButton { get { return GetChildByName<BitmapBase>("mc_levelUpButton"); } }
        private BitmapBase mc_nextBtn { get { return GetElement<BitmapBase>("mc_buttonHolder.mc_nextBtn"); } }
        private BitmapBase mc_modeBtn { get { return GetElement<BitmapBase>("mc_buttonHolder.mc_modeBtn"); } }
        private BitmapBase mc_replayBtn { get { return GetChildByName<BitmapBase>("mc_replayBtn"); } }
        private BitmapBase mc_regroupBtn { get { return GetChildByName<BitmapBase>("mc_regroupBtn"); } }
        private BitmapBase mc_reportBtn { get { return GetChildByName<BitmapBase>("mc_reportBtn"); } }
        private BitmapBase mc_groupBtn { get { return GetChildByName<BitmapBase>("mc_groupBtn"); } }
        private BitmapBase mc_tapToContinueBtn { get { return GetChildByName<BitmapBase>("mc_tapToContinueBtn"); } }
        private BitmapBase mc_continueBtn { get { return GetChildByName<BitmapBase>("mc_continueBtn"); } }
        private BitmapBase mc_endBoostBtn { get { return GetChildByName<BitmapBase>("mc_endBoostBtn"); } }
        private BitmapBase mc_ascensionButton { get { return GetChildByName<BitmapBase>("mc_ascensionButton"); } }
        private BitmapBase mc_energyMeter { get { return GetChildByName<BitmapBase>("mc_energyMeter"); } }

        // Holders
        private Sprite mc_bg { get { return GetChildByName<Sprite>("mc_bg"); } }
        private Sprite mc_levelUp { get { return GetChildByName<Sprite>("mc_levelUp"); } }
        private Sprite mc_stageCapture { get { return GetChildByName<Sprite>("mc_stageCapture"); } }
        private Sprite mc_adsReplacement { get { return GetChildByName<Sprite>("mc_adsReplacement"); } }
        private Sprite mc_victoryFG { get { return GetChildByName<Sprite>("mc_victoryFG"); } }
        private Sprite mc_hero { get { return GetChildByName<Sprite>("mc_hero"); } }
        private Sprite mc_qualityPopup { get { return GetChildByName<Sprite>("mc_qualityPopup"); } }
        private Sprite mc_pvpHolder { get { return GetChildByName<Sprite>("mc_pvpHolder"); } }
        private Sprite mc_pulsing { get { return GetChildByName<Sprite>("mc_pulsing"); } }
        private Sprite mc_hasDoubledHolder { get { return GetChildByName<Sprite>("mc_hasDoubledHolder"); } }
        private Sprite mc_HeroAnimator { get { return GetChildByName<Sprite>("mc_HeroAnimator"); } }
        private Sprite mc_ParticleBG { get { return GetChildByName<Sprite>("mc_ParticleBG"); } }
        private Sprite mg_overviewContent { get { return GetChildByName<Sprite>("mg_overviewContent"); } }
        private Sprite mc_level1 { get { return GetChildByName<Sprite>("mc_level1"); } }
        private Sprite mc_level2 { get { return GetChildByName<Sprite>("mc_level2"); } }
        private Sprite mc_level3 { get { return GetChildByName<Sprite>("mc_level3"); } }
        private Sprite mc_level4 { get { return GetChildByName<Sprite>("mc_level4"); } }
        private Sprite mc_level5 { get { return GetChildByName<Sprite>("mc_level5"); } }
        private Sprite mc_championHolder { get { return GetChildByName<Sprite>("mc_championHolder"); } }

        // Texts
        private TextBase tf_levelUp { get { return GetChildByName<TextBase>("tf_levelUp"); } }

        // Custom Controls
        private VictoryRewardChampionItem mc_generalItem { get { return GetChildByName<VictoryRewardChampionItem>("mc_generalItem"); } }
    }
}
