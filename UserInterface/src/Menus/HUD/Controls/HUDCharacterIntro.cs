/*
 * A sprite that plays a character intro made of a name text field, a character sprite, top and
 * bottom stripes and four VFX objects, timed by a delay, a slide-in, a hang and a slide-out
 * duration. Callbacks are collected per event-type string through AddStoryTipEventListener, and
 * StoryTipEvent declares COMPLETE as the one type. The X positions of the text field and stripes
 * start as NaN, meaning not recorded, and ResetIntro restores only the ones that hold a number.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System;
using UserInterface.Components;
using UserInterface.Utilities;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDCharacterIntro : Ixtarex.Engine.UI.Flash.Display.Sprite
    {
        private const int TWEEN_TAG = -1800;
        private TweenCancellationToken _cancellationToken = null;
        private bool _isAnimating = false;
        /// <summary>
        /// NaN marks a position that has not been recorded; ResetIntro skips NaN, whereas a field
        /// starting at 0 would snap its element to X = 0.
        /// </summary>
        private float _textFieldX = float.NaN;
        private float _topStripeX = float.NaN;
        private float _bottomStripeX = float.NaN;
        private Action _onComplete = null;
        private int _durationDelay = 0;
        /// <summary>
        /// The defaults sum to 0 + 250 + 1500 + 500 = 2250, so IsAnimationEmpty stays false until
        /// the durations sum to 0.
        /// </summary>
        private int _durationSlideIn = 250;
        private int _durationHangIn = 1500;
        private int _durationSlideOut = 500;
        private float _distanceHangIn = default(float);
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_character = null;
        private TextBase tf_characterName = null;
        private VFXBase mc_characterVfx = null;
        private VFXBase mc_clawVfx = null;
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_topStripe = null;
        private VFXBase mc_topVfx = null;
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_bottomStripe = null;
        private VFXBase mc_bottomVfx = null;

        public bool IsAnimating { [FastAccess(Name = "IsIntroAnimating")] set { } }
        public string CharacterName { [FastAccess(Name = "UnitName")] set { } }
        public float TextFieldX { [FastAccess(Name = "TextFieldX")] set { } }
        public float TopStripeX { [FastAccess(Name = "TopStripeX")] set { } }
        public float BottomStripeX { [FastAccess(Name = "BottomStripeX")] set { } }

        public Action OnComplete { [FastAccess(Name = "IntroOnComplete")] set { } }

        public int DurationDelay { [FastAccess(Name = "DurationDelay")] set { } }
        public int DurationSlideIn { [FastAccess(Name = "DurationSlideIn")] set { } }
        public int DurationHangIn { [FastAccess(Name = "DurationHangIn")] set { } }
        public int DurationSlideOut { [FastAccess(Name = "DurationSlideOut")] set { } }
        public float DistanceHangIn { [FastAccess(Name = "DistanceHangIn")] set { } }

        public bool DebugPlayAnimation { [FastAccess(Name = "DebugPlayAnimation")] set { } }

        public bool DebugPlayHanginPosition { [FastAccess(Name = "DebugPlayHangingPosition")] set { } }

		public HUDCharacterIntro()
		{
		}

		/// <summary>
		/// The intro's timeline takes no time: delay, slide in, hang and slide out are all 0.
		/// </summary>
		public bool IsAnimationEmpty
		{
			// Only the sum is tested, so values that cancel also count as empty: delay 250 and
			// slide-out -250 with the other two at 0 gives 0.
			get { return _durationDelay + _durationSlideIn + _durationHangIn + _durationSlideOut == 0; }
		}

		/// <summary>
		/// The listeners of the intro's story tip events, by event (StoryTipEvent), each called
		/// with the intro.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<string, Action<object>> _storyTipListeners = new System.Collections.Generic.Dictionary<string, Action<object>>();

		/// <summary>
		/// Listeners for the same type are chained onto the stored delegate, so they run in the
		/// order they were added, and a listener added twice runs twice.
		/// </summary>
		public void AddStoryTipEventListener(string type, Action<object> listener)
		{
			// With no entry for the type, TryGetValue leaves listeners null, and null + listener
			// is just listener, so the first add needs no special case; a null type throws
			// ArgumentNullException.
			_storyTipListeners.TryGetValue(type, out Action<object> listeners);
			_storyTipListeners[type] = listeners + listener;
		}

		/// <summary>
		/// The intro stops and its name and stripes stand again where they were recorded.
		/// </summary>
		public void ResetIntro()
		{
			// A position is written back only when it was recorded, and in that case the matching
			// display object must be non-null.
			_isAnimating = false;
			if (!float.IsNaN(_textFieldX))
				tf_characterName.X = _textFieldX;
			if (!float.IsNaN(_topStripeX))
				mc_topStripe.X = _topStripeX;
			if (!float.IsNaN(_bottomStripeX))
				mc_bottomStripe.X = _bottomStripeX;
		}

		private void AddedToStageHandler(object sender, EventArgs e)
		{
		}



		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
		}
		
		private void Clear()
		{
		}

		public void Animate(TweenCancellationToken ct)
		{
		}
		

		private void PlaySlideIn(float distance, Rectangle viewport)
		{
		}


		private void PlayHangIn(float distance, Rectangle viewport)
		{
		}

		private void PlaySlideOut(float distance, Rectangle viewport)
		{
		}

		private void AnimationCancelHandler(object sender, EventArgs e)
		{
		}


		private void AnimationComplete(ITween tween, object param)
		{
		}

		

		[FastAccess(Name = "ShowHanginPosition")]
        public void DebugShowHanginPosition()
        {
        }
    }

    /// <summary>
    /// The events a story tip (the character intro) raises to its listeners.
    /// </summary>
    public static class StoryTipEvent
    {
        /// <summary>
        /// The tip's animation came to its end.
        /// </summary>
        public const string COMPLETE = "complete";
    }
}
