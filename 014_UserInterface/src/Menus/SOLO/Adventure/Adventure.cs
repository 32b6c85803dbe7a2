using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Media;
using System.Collections.Generic;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Menus.SOLO.Adventure.Controls;


namespace UserInterface.Menus.SOLO.Adventure{
    /// <summary>
    /// Tagged with the SOLO aspect, as are the other adventure menu types.
    /// </summary>
    [Aspect(Aspects.SOLO)]
    public class Adventure : MenuBase
    {
        /// <summary>
        /// This is internal rather than private, so other types in this assembly can read or change
        /// the menu state directly.
        /// </summary>
        internal AdventureMenuState _currentState;
        private ScenarioVO _currentScenarioVo;
        private List<ScenarioVO> _scenarioList;
        private GameplayBridge _gameplayBridge;
        private MissionBridge _missionBridge;
        private PlayerProfileBridge _playerBridge;
        private Difficulty _difficulty;
        /// <summary>
        /// Reference fields default to null, so each of these display parts is null until something
        /// assigns it.
        /// </summary>
        private AdventureMissionPopUp mc_missionPopUp;
        private WorldDisplay mc_vfxHolder;
        private AdventureMap mc_currentScenario;
        private ChampionAdvertisement mc_championAds;
        private Sprite mc_title;
        private TextBase tf_title;
        private BitmapBase mc_icon;
        private SimpleTooltip mc_tooltip;
        private UnlockBoardVfx mc_unlockBoardVfx;
    }
}
