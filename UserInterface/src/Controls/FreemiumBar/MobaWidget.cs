/*
 * A sprite that has its background, close and ready buttons, and its two time text fields passed
 * in through write-only properties. It also takes elapsed and estimated times as TimeSpan values,
 * along with a flag for a matchmaking blocker. Callers drive it through Show, Hide, the pulse
 * calls and relabelling by string id.
 */
using System;
using UserInterface;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.Tutorial;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.CommonButtons;
using Ixtarex.Engine.UI;
using UserInterface.Utilities;
using UserInterface.Managers;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Aspects;
using Game;

namespace UserInterface.Controls.FreemiumBar
{
	public class MobaWidget : Sprite
	{
        private bool _enableMatchmakingBlocker;
        private Sprite mc_blocker;
        private BitmapBase mc_background;
        private TextBase tf_estimatedTime;
        private TextBase tf_elapsedTime;
        private TutorialHighlight mc_pulse;

        /// <summary>
        /// This property is write-only, so the widget never reports a time back. Callers that need
        /// the value must keep their own copy.
        /// </summary>
        public TimeSpan ElapsedTime
        {
            set
            {
            }
        }

        public TimeSpan EstimatedTime
        {
            set
            {
            }
        }

        public BitmapBase AssetBackground
        {
            set
            {
            }
        }

        public SimpleButton AssetCloseButton
        {
            set
            {
            }
        }

        public TextBase AssetElapsedTimeTf
        {
            set
            {
            }
        }

        public TextBase AssetEstimatedTimeTf
        {
            set
            {
            }
        }

        public VFXButton AssetReadyButton
        {
            set
            {
            }
        }

        /// <summary>
        /// Like the asset setters, this only accepts a value and gives no way to read the flag
        /// back.
        /// </summary>
        public bool EnableMatchmakingBlocker
        {
            set
            {
            }
        }

		#region Initialization        

		public MobaWidget()
		{
		}
		#endregion        
		public void Show()
		{
		}
		public void Hide()
		{
		}
		public void RepositionSearchinLabel(string stringID)
		{
		}
		public void DisplayPulse()
		{
		}
		public void RemovePulse()
		{
		}
	}
}
