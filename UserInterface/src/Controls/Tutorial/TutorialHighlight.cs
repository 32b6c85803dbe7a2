/*
 * A tutorial control marks a target by placing itself in a display container and copying the
 * target's X and Y. AttachTarget adds the highlight to the given parent, or else to the target's
 * own parent, and only then positions it. A null target removes it from the display list through
 * SwapOut instead. Release kills the highlight tween, if there is one, and then calls ClearPulse.
 * Pulse scales, durations and an interval are kept as floats, next to a list of pulse sprites.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using System.Collections.Generic;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Controls.Tutorial
{
    public class TutorialHighlight : Control, IFastAccess
    {
        /// <summary>
        /// Set back to null by Release once killed.
        /// </summary>
        private Ixtarex.Engine.UI.Animation.Tween _highlightTween;
        /// <summary>
        /// A list of Sprite objects; Release calls ClearPulse after handling the tween.
        /// </summary>
        private List<Sprite> _highlightPulsePool;
        private float _pulseInitialScale;
        private float _pulseFinalScale;
        private float _pulseDuration;
        private float _pulseFadeDuration;
        private float _pulseInterval;

        public Sprite mc_highlightAssets;
        public BitmapBase mc_hintImage;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public float PulseInitialScale { set { } }

        public float PulseFinalScale { set { } }

        public float PulseDuration { set { } }

        public float PulseFadeDuration { set { } }

        public float PulseInterval { set { } }

        public TutorialHighlight()
        {
        }

        private void OnRemoved(object sender, EventArgs e)
        {
        }

        public override void Show()
        {
        }

        public override void Hide()
        {
        }


        private void Pulse(object param = null)
        {
        }

        private void InstanciatePulse()
        {
        }

        private void PulseExpandCompleteHandler(object sender)
        {
        }

        private void PulseFadeCompleteHandler(object sender)
        {
        }

        private void ClearPulse()
        {
        }

        /// <summary>
        /// Stops the pulse and lets go of its sprites, before the highlight is disposed.
        /// </summary>
        public void Release()
        {
            // The null check lets Release run when no tween exists, including after an earlier
            // Release.
            if (_highlightTween != null)
            {
                _highlightTween.Kill();
                // Dropping the reference means a second Release skips Kill on a tween that is
                // already killed.
                _highlightTween = null;
            }
            // Runs whether or not a tween existed.
            ClearPulse();
        }

        public void SetPosition(TutorialHighlightTarget target)
        {
            // The coordinates are copied as they are, with no conversion between parents; they
            // match the target only when the highlight's parent uses the same frame as the
            // target's parent.
            X = target.X;
            Y = target.Y;
        }

        /// <summary>
        /// Puts the highlight over target, in newParent when given, else in the target's parent; a
        /// null target takes the highlight away.
        /// </summary>
        public void AttachTarget(TutorialHighlightTarget target, DisplayObjectContainer newParent = null)
        {
            // A null target is a request to remove the highlight, not an error.
            if (target == null)
            {
                SwapOut();
                return;
            }

            (newParent ?? target.Parent).AddChild(this);
            // Positioning follows the add: a target at (120, 40) leaves the highlight at X 120, Y
            // 40 inside its new container.
            SetPosition(target);
        }

        /// <summary>
        /// Takes the highlight off the display list.
        /// </summary>
        public void SwapOut()
        {
            // The null-conditional turns SwapOut into a no-op when the highlight has no parent, so
            // calling it twice does nothing more.
            Parent?.RemoveChild(this);
        }

        /// <summary>
        /// Implemented explicitly, so it is reached only through an IFastAccess reference.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
