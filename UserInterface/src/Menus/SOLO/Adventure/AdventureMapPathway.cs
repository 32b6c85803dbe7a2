/*
 * Scales a map pathway along its x axis to follow a tween, and stores the callbacks and value
 * objects that place it on the adventure map. Every property except the tween is write-only, so
 * callers push state in and cannot read it back. DrawPath copies the tween's current Value into
 * ScaleX, so AnimationController has to be assigned before it runs, and each call shows the
 * tween's value at that moment.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;

namespace UserInterface.Menus.SOLO.Adventure{
    [Aspect(Aspects.SOLO)]
    internal class AdventureMapPathway : ContainerBase
    {
        /// <summary>
        /// The owner supplies these callbacks through setters only, so it can replace them, but
        /// other code cannot read them back.
        /// </summary>
        private GetCurrentMenuState _getCurrentMenuState;
        private UpdateMenuState _updateMenuState;
        private UpdatePathways _updatePathways;
        private ScenarioVO _scenarioVO;
        private MissionVO _missionVO;
        private AdventureMapVO _adventureMapVO;
        /// <summary>
        /// The two nodes are set separately, each through its own setter.
        /// </summary>
        private AdventureMapNodeVO _firstAdventureMapNodeVO;
        private AdventureMapNodeVO _secondAdventureMapNodeVO;
        private DifficultyVO _difficultyVO;
        internal GetCurrentMenuState GetCurrentMenuState
        {
            set
            {
                this._getCurrentMenuState = value;
            }
        }
        internal UpdateMenuState UpdateMenuState
        {
            set
            {
                this._updateMenuState = value;
            }
        }
        internal UpdatePathways UpdatePathways
        {
            set
            {
                this._updatePathways = value;
            }
        }
        public ScenarioVO ScenarioVO
        {
            set
            {
                this._scenarioVO = value;
            }
        }
        public MissionVO MissionVO
        {
            set
            {
                this._missionVO = value;
            }
        }
        public AdventureMapVO AdventureMapVO
        {
            set
            {
                this._adventureMapVO = value;
            }
        }
        public AdventureMapNodeVO FirstAdventureMapNodeVO
        {
            set
            {
                this._firstAdventureMapNodeVO = value;
            }
        }
        public AdventureMapNodeVO SecondAdventureMapNodeVO
        {
            set
            {
                this._secondAdventureMapNodeVO = value;
            }
        }
        public DifficultyVO DifficultyVO
        {
            set
            {
                this._difficultyVO = value;
            }
        }
        /// <summary>
        /// The tween that draws the pathway: its Value is how far from the first node the path is drawn.
        /// </summary>
        internal Ixtarex.Engine.UI.Animation.Tween.ITween AnimationController { get; set; }
        /// <summary>
        /// Shows the path as far as its animation has come.
        /// </summary>
        internal void DrawPath()
        {
            // A Value of 0.5 gives half the pathway's full horizontal size. If AnimationController
            // is unset, this throws a NullReferenceException.
            this.ScaleX = this.AnimationController.Value;
        }
    }
}
