using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using UserInterface.Utilities;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Controls.Throbber
{
    /// <summary>
    /// Throbber with flashing dots
    /// </summary>
    public class DotThrobber : Sprite, IFastAccess
    {
        /// <summary>
        /// The number of dots and the timing come from the constructor. The defaults are 3 white
        /// dots, 6 by 6, placed 20 apart, updated every 15 frames.
        /// </summary>
        private int _dotCount;
        private int _duration;
        private int _timeInterval;
        private float _ratio;
        private Sprite mc_holder;
        /// <summary>
        /// Running tweens, one per active blink. StartBlink receives the tween that triggered it,
        /// so each finished tween can be matched in this list.
        /// </summary>
        private List<ITween> tweens;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Create dots of specified size and color
        /// </summary>
        /// <param name="dotCount">Number of dots to display</param>
        /// <param name="color">Main color</param>
        /// <param name="dotWidth">Dot width</param>
        /// <param name="dotHeight">Dot height</param>
        /// <param name="distance">Distance between dots</param>
        /// <param name="frameInterval">Update frame interval</param>
        public DotThrobber(int dotCount = 3, uint color = 0xFFFFFF, float dotWidth = 6f, float dotHeight = 6f, float distance = 20f, int frameInterval = 15)
        {
        }

        /// <summary>
        /// Remove the tween from the list and start a new one
        /// </summary>
        /// <param name="tween">Triggering tween</param>
        /// <param name="param">Tween param</param>
        private void StartBlink(ITween tween, object param)
        {
        }

        /// <summary>
        /// Hide and stop throbber
        /// </summary>
        private void RemovedFromStageHandler(object sender, System.EventArgs e)
        {
        }
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
