using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine.UI.Animation;
using UserInterface.Bridges.Tutorial.VO;
using UserInterface.Managers;

namespace UserInterface.Bridges.Tutorial
{
    /// <summary>
    /// What TutorialManager asks of the bridge while it shows a tutorial's steps.
    /// </summary>
    public partial class TutorialBridge
    {
        /// <summary>
        /// The root's tutorial bridge (null until the root holds one).
        /// </summary>
        public static TutorialBridge Instance
        {
            get { return RootManager.Instance?.BridgesByType.GetValueOrDefault(typeof(TutorialBridge)) as TutorialBridge; }
        }

        /// <summary>
        /// How much of the running tutorial shows.
        /// </summary>
        public TutorialMode TutorialMode { get; set; }

        /// <summary>
        /// The definition the running tutorial plays.
        /// </summary>
        public string CurrentSubState { get; set; }

        /// <summary>
        /// Plays the running step's skill animation; null when the step has none.
        /// </summary>
        public Action CurrentTutorialPlayStepAnimation { get; set; }

        /// <summary>
        /// The tutorial of that scenario id, made from the game's tutorial data.
        /// </summary>
        public TutorialVO LoadTutorialScenario(int scenarioId)
        {
            return new TutorialVO(TutorialData.GetById(scenarioId.ToString()));
        }

        /// <summary>
        /// The ids of the targets registered now.
        /// </summary>
        public List<string> GetActiveTargetId()
        {
            return _targets == null ? new List<string>() : _targets.Keys.ToList();
        }

        /// <summary>
        /// Tells the game that the step it runs is done.
        /// </summary>
        public void ExitCurrentStep(string exitType, object exitValue = null)
        {
            TutorialController.Instance.CurrentStep?.Complete();
        }

        /// <summary>
        /// Lets the stage take touches again; with a duration, only for that many seconds.
        /// </summary>
        public void EnableInput(float duration = DURATION_NONE)
        {
            Stage.MouseChildren = true;

            if (duration > 0)
                Tween.DelayedCall(duration, param => Stage.MouseChildren = false);
        }

        /// <summary>
        /// Ends the running tutorial as done: its listeners hear TutorialEnd first.
        /// </summary>
        public void EndCurrentTutorial()
        {
            TutorialEnd?.Invoke(this, new UITutorialEventArgs());
            EndTutorial(_currentTutorialId, true);
        }
    }
}
