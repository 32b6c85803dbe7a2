/*
 * A panel that holds its content against the left or right edge and slides it away on wide stages.
 * Side and Bounds reposition the content as soon as they are set. Show repositions it for the
 * current side each time the panel becomes visible. Hide either hides at once or runs a single
 * tween whose completion hides the panel, clears the tween and raises HideComplete.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Components
{
    public class SidePanel : ContainerBase, IFastAccess
    {
        #region Enums

        public enum SidePanelSide
        {
            Left,
            Right
        }

        #endregion

        #region Fields

        protected Tween _tween;
        private SidePanelSide _Side;

        #endregion

        #region Properties

        public SidePanelSide Side
        {
            set
            {
                // There is no change check, so each assignment repositions the content, even to
                // the same side.
                _Side = value;

                LimitContentBounds();
                Rectangle bounds = ContentBounds;
                if (value == SidePanelSide.Right)
                {
                    PositionContentAtRight(bounds);
                }
                else
                {
                    PositionContentAtLeft(bounds);
                }
            }
        }

        public Rectangle Bounds
        {
            set
            {
                // The rectangle is used once and not kept, so a later Show returns the content to
                // its side.
                LimitContentBounds();
                PositionContent(value);
            }
        }

        #endregion

        #region Constructor

        public SidePanel()
        {
        }

        #endregion

        #region Public methods

        public override void Show()
        {
            // Does nothing while visible, including during a slide-out, since the panel stays
            // visible until the tween completes.
            if (!Visible)
            {
                base.Show();

                // Position content on its side
                //
                LimitContentBounds();
                Rectangle bounds = ContentBounds;
                if (_Side == SidePanelSide.Right)
                {
                    PositionContentAtRight(bounds);
                }
                else
                {
                    PositionContentAtLeft(bounds);
                }
            }
        }

        public override void Hide()
        {
            if (Visible)
            {
                // Below a stage width of 1280 the panel hides at once, with no HideComplete from
                // this class. Otherwise the content slides to X 1280 on the right side, or to 0 on
                // the left, over 0.4 with a quintic ease-out.
                if (Stage.StageWidth < 1280f)
                    base.Hide();
                else
                {
                    // A hide already in progress keeps its tween; a repeated call only resets its
                    // time scale to 1.
                    if (_tween == null)
                    {
                        _tween = new Tween(mc_content, 0.4f, new TweenProperties(new { X = _Side == SidePanelSide.Right ? 1280f : 0 }, 0f, Ixtarex.Engine.UI.Animation.Easing.Quintic.EaseOut));

                        _tween.Complete += HideCompleteHandler;

                        _tween.Play();
                    }

                    _tween.TimeScale = 1.0f;
                }

                // Plays on every call while visible, so a call during a slide plays it again.
                Ixtarex.Engine.VoxManager.PlaySound("close_all");
            }
        }

        private void HideCompleteHandler(object sender)
        {
            // Hidden only now, after the slide, so Visible stays true throughout it.
            Visible = false;
            _tween.Complete -= HideCompleteHandler;
            _tween.Kill();
            _tween = null;
            OnHideComplete();
        }

        /// <summary>
        /// Raised once a hide has finished, after the slide-out on wide stages.
        /// </summary>
        public event System.EventHandler HideComplete;

        protected virtual void OnHideComplete()
        {
            HideComplete?.Invoke(this, System.EventArgs.Empty);
        }

        public void Toggle()
        {
            // During a slide-out Visible is still true, so Toggle calls Hide again instead of
            // Show.
            if (Visible)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }

        #endregion

        #region Fast Access

        private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>();

        /// <summary>
        /// Side and Bounds go straight to their setters. Other tokens are resolved once for each
        /// token and level pair, cached, and set through FastAccessBridge.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                case -923992941:
				{ // side
					Side = (SidePanel.SidePanelSide)value;
					break;
				}
                case 1118758971:
				{ // bounds
					Bounds = (Rectangle)value;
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
