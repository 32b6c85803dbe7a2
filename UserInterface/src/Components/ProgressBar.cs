/*
 * A bar that shows a percent by sizing a mask over its fill. Percent is the stored state, read by
 * RefreshMask on a 0–100 scale. Progress, Value, SetLimitsAndValue and TweenToValue each derive a
 * Percent and assign it. Each change of Percent, and each change of the animated flag, goes
 * through RefreshPercentDisplay. That method resizes the mask, or, with masking off, keeps the
 * fill as wide as the background. The art fields start null and are filled by AddFill and
 * AddBackground, and the refresh methods check for them before use.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Extensions;

namespace UserInterface.Components
{
    public class ProgressBar : Control, IFastAccess
    {
        #region Fields

        private float _padding;
        private float _percent;
        private bool _useMask;
        private bool _isAnimated;
        protected TextBase tf_label;
        protected Sprite mc_mask;
        protected Sprite mc_fill;
        protected Sprite mc_background;

        #endregion

        #region Properties

        public string Label
        {
            set
            {
                // Without a tf_label the text is dropped, not kept for later.
                if (tf_label != null)
                {
                    tf_label.Text = value;
                }
            }
        }

        public float Padding
        {
            set
            {
                _padding = value;

                // At 0 percent the mask is not resized for the new padding; the next Percent
                // change applies it.
                if (_percent != 0)
                {
                    RefreshMask();
                }
            }
        }

        public float Percent
        {
            get { return _percent; }
            set
            {
                float gamePercent = value;

                if (gamePercent != _percent)
                {
                    _percent = gamePercent;

                    RefreshPercentDisplay();
                }
            }
        }

        /// <summary>
        /// The bar's end text (its label) stands at its start instead.
        /// </summary>
        public void SetEndTextReverse()
        {
            if (tf_label != null)
            {
                tf_label.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.LEFT;
            }
        }

        /// <summary>
        /// Shows value as its part of total (a bar full at total).
        /// </summary>
        public void SetModifiedTotal(float value, float total)
        {
            // Percent receives the quotient itself, so 3 of 4 gives 0.75. A total of 0 gives an
            // infinite or NaN percent under float division.
            Percent = value / total;
        }

        /// <summary>
        /// The value the bar shows, as its part of MaxProgress (a Percent of 100 at MaxProgress).
        /// </summary>
        public float Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                // Scaled to 0–100: with MaxProgress 4, a Progress of 3 gives Percent 75. _progress
                // is stored first, and a MaxProgress of 0 makes the division infinite or NaN.
                Percent = value / MaxProgress * 100f;
            }
        }

        private float _progress;

        /// <summary>
        /// The value at which the bar is full.
        /// </summary>
        public float MaxProgress { get; set; } = 1f;

        /// <summary>
        /// The tween that runs Progress toward a value, while one runs (TweenToValue).
        /// </summary>
        public Ixtarex.Engine.UI.Animation.Tween.ITween tween_progress;

        /// <summary>
        /// How long, in seconds, TweenToValue takes.
        /// </summary>
        public const float PROGRESS_TWEEN_DURATION = 1f;

        /// <summary>
        /// Runs Progress from where it is to the value, with the options' delay and completion.
        /// </summary>
        public Ixtarex.Engine.UI.Animation.Tween.ITween TweenToValue(float value, UserInterface.Utilities.TweenLiteOptions options)
        {
            // Captured once at the call, so every update interpolates from the starting value
            // rather than from Progress as it moves.
            float from = _progress;
            UserInterface.Utilities.TweenLite tween = UserInterface.Utilities.TweenLite.To(this, PROGRESS_TWEEN_DURATION, options);
            // Each update sets Progress from the tween's ratio. Going from 2 to 6, a ratio of 0.25
            // gives 3, and a ratio of 1 gives the target itself.
            tween.OnUpdate = (t, param) => Progress = from + (value - from) * tween.Ratio;
            // Holds the most recently started tween, replacing any earlier reference.
            tween_progress = tween;
            return tween;
        }

        /// <summary>
        /// The bar's limits (the values it shows empty and full) and the value it shows between
        /// them: MaxProgress and Progress from min.
        /// </summary>
        public void SetLimitsAndValue(float min, float max, float value)
        {
            // Both limits are shifted by min: SetLimitsAndValue(10, 20, 15) gives MaxProgress 10
            // and Progress 5, so Percent 50. MaxProgress is set first because the Progress setter
            // divides by it.
            MaxProgress = max - min;
            Progress = value - min;
        }

        /// <summary>
        /// The bar goes back to the start of that level (its limits counting levels).
        /// </summary>
        public void RevertLevelTo(int level)
        {
            // The level goes straight into Progress, so it is read against the current
            // MaxProgress.
            Progress = level;
        }

        public bool UseMask
        {
            set
            {
                if (value != _useMask)
                {
                    _useMask = value;

                    // Changing the mode re-applies or drops the fill's alignment. The mask width
                    // is recomputed only on the next Percent or animated-flag change.
                    RefreshFill();
                }
            }
        }

        public bool IsAnimated
        {
            set
            {
                if (value != _isAnimated)
                {
                    _isAnimated = value;

                    RefreshPercentDisplay();
                }
            }
        }

        public TextBase TextfieldLabel => tf_label;

        public Sprite AssetMask => mc_mask;

        public Sprite AssetFill => mc_fill;

        public Sprite AssetBackground => mc_background;

        /// <summary>
        /// The bar's fill as a part of the whole, 0 to 1 (Percent / 100).
        /// </summary>
        public float Value
        {
            // From a 0–1 fraction: 0.4 becomes Percent 40.
            set { Percent = value * 100f; }
        }

        /// <summary>
        /// Shows or hides the background, where the bar has one.
        /// </summary>
        public bool backgroundAssetVisibility
        {
            set
            {
                if (mc_background != null)
                    mc_background.Visible = value;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// A bar the movie placed, with no art paths of its own.
        /// </summary>
        public ProgressBar() : this("", "", 0f)
        {
        }

        public ProgressBar(string fillPath) : this("", fillPath, 0f)
        {
        }

        public ProgressBar(string backgroundPath = "", string fillPath = "", float padding = 0f)
        {
            _padding = padding;
            _percent = 0f;
            // _useMask starts true and no mask is set here, so a fill added by this constructor
            // reaches RefreshFill's missing-mask warning and keeps its own position.
            _useMask = true;
            _isAnimated = false;

            tf_label = null;

            mc_mask = null;
            mc_fill = null;
            mc_background = null;

            // Pre-set given asset paths
            //

            if (!string.IsNullOrEmpty(backgroundPath))
            {
                // The background is added before the fill, so the fill sits above it among the
                // children.
                AddBackground(backgroundPath);
            }

            if (!string.IsNullOrEmpty(fillPath))
            {
                AddFill(fillPath);
            }
        }

        #endregion

        #region Public methods

        public void AddFill(string fillPath)
        {
            Sprite fill = new BitmapBase(fillPath);
            if (fill == null)
            {
                Ixtarex.Log.Warning($"Impossible to find fill graphic: { fillPath }");
                return;
            }

            AddFill(fill);
        }

        public void AddFill(Sprite fill, bool addChild = true)
        {
            mc_fill = fill;

            if (addChild)
            {
                AddChild(mc_fill);
            }

            // Runs after the fill is stored and optionally added, so a fill already on stage,
            // passed with addChild false, still gets masked and aligned.
            RefreshFill();
        }

        public void AddBackground(string backgroundPath)
        {
            Sprite background = new BitmapBase(backgroundPath);
            if (background == null)
            {
                Ixtarex.Log.Warning($"Impossible to find mask graphic: { backgroundPath }");
                return;
            }

            AddBackground(background);
        }

        public void AddBackground(Sprite background, bool addChild = true)
        {
            mc_background = background;

            if (addChild)
            {
                AddChild(mc_background);
            }
        }

        #endregion

        #region Custom methods

        protected void RefreshFill()
        {
            if (mc_fill == null)
            {
                return;
            }

            // With masking on, nothing changes until a mask exists, and the fill keeps its
            // previous mask and position.
            if (_useMask && mc_mask == null)
            {
                Ixtarex.Log.Warning("Mask is not available, use AddMask() first.");
                return;
            }

            // Update mask position
            //
            if (_useMask)
            {
                // The fill is moved onto the mask's position so both start at the same point
                // before the mask is resized.
                mc_fill.Mask = mc_mask;
                mc_fill.X = mc_mask.X;
                mc_fill.Y = mc_mask.Y;
            }

            // Reset position
            //
            else
            {
                // Without masking, the fill is put back at the bar's origin.
                mc_fill.X = 0;
                mc_fill.Y = 0;
            }
        }

        protected void RefreshLabel()
        {
            if (tf_label != null)
            {
                // Limit float to 2 decimals
                //
                float percent = System.MathF.Round(_percent * 10000f) * 0.01f;

                // Replace value
                //
                Dictionary<string, string> bindings = new Dictionary<string, string>
                {
                    { "value", $"{ percent }"}
                };
            }
        }

        /// <summary>
        /// The mask fits the bar's value again.
        /// </summary>
        public void RefreshMask()
        {
            if (mc_fill == null)
            {
                Ixtarex.Log.Warning("Missing fill");
                return;
            }

            float innerWidth;
            if (mc_background != null)
            {
                // The usable width is the background less the padding on both sides, or the fill's
                // own width when there is no background.
                innerWidth = mc_background.Width - _padding * 2;
            }
            else
            {
                innerWidth = mc_fill.Width;
            }

            // Refresh mask
            //
            if (mc_mask != null)
            {
                // Background 200, padding 10 and Percent 50 give an inner width of 180 and a mask
                // of 90.
                float maskWidth = innerWidth * (_percent / 100f);

                mc_mask.Width = maskWidth;
            }
        }

        protected void RefreshPercentDisplay()
        {
            // Resize mask
            //
            if (_useMask)
            {
                RefreshMask();
            }

            // Keep fill width synchronized with background
            //
            else if (mc_background != null && mc_fill != null)
            {
                // With masking off, the fill does not follow the percent; it is kept exactly as
                // wide as the background.
                mc_fill.Width = mc_background.Width;
            }
        }

        public void SetSize(float width, float height)
        {
            if (tf_label != null)
            {
                tf_label.TrySetSize(width, height);
            }

            if (mc_fill != null)
            {
                mc_fill.TrySetSize(width, height);
            }

            if (mc_background != null)
            {
                mc_background.TrySetSize(width, height);
            }

            if (mc_mask != null && _useMask)
            {
                mc_mask.TrySetSize(width, height);
            }

            if (!_useMask && mc_background != null)
            {
                // Matched last, after both were resized, so an unmasked fill ends as wide as the
                // background rather than at the requested width.
                mc_fill.Width = mc_background.Width;
            }
        }

        public void SetWidth(float width)
        {
            if (tf_label != null)
            {
                tf_label.Width = width;
            }

            if (mc_fill != null)
            {
                mc_fill.Width = width;
            }

            if (mc_background != null)
            {
                mc_background.Width = width;
            }

            if (mc_mask != null && _useMask)
            {
                mc_mask.Width = width;
            }

            if (!_useMask && mc_background != null)
            {
                // As in SetSize, an unmasked fill is matched to the background's width after the
                // resize.
                mc_fill.Width = mc_background.Width;
            }
        }

        public void SetHeight(float height)
        {
            if (tf_label != null)
            {
                tf_label.Height = height;
            }

            if (mc_fill != null)
            {
                mc_fill.Height = height;
            }

            if (mc_background != null)
            {
                mc_background.Height = height;
            }

            if (mc_mask != null && _useMask)
            {
                mc_mask.Height = height;
            }

            if (!_useMask && mc_background != null)
            {
                // Only the width is matched here, so the new height leaves the fill's width
                // unchanged.
                mc_fill.Width = mc_background.Width;
            }
        }

        #endregion

        #region Fast Access

        private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>();

        /// <summary>
        /// Named tokens go to their setters. Other tokens are resolved once for each token and
        /// level pair, cached in the static map, and set through FastAccessBridge.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                case 220982189:
				{ // label
					Label = (string)value;
					break;
				}
                case -938347015:
				{ // padding
					Padding = (float)value;
					break;
				}
                case -998182146:
				{ // percent
					Percent = (float)value;
					break;
				}
                case -961668401:
				{ // useMask
					UseMask = (bool)value;
					break;
				}
                case -539931606:
				{ // isAnimated
					IsAnimated = (bool)value;
					break;
				}
                default:
				{
					if (!__FastAccessMap.ContainsKey(new FastTokenKey(token, level)))
						__FastAccessMap.Add(new FastTokenKey(token, level), FastAccessBaker.Instance.GetToken(GetType().FullName, level, token));

					FastAccessBridge.SetFastValue(this, __FastAccessMap[new FastTokenKey(token, level)], value);
					break;
				}
            }
        }

        #endregion
    }
}
