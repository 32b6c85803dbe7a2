/*
 * A tab button drawn from a normal image and a selected image. Optional background, selected,
 * red-dot and icon children are supplied from outside through setters. When the tab leaves the
 * stage, its text is made visible and every optional child that has been assigned is hidden.
 * UseTouchEndAsTap rewires the touch events so a tap runs the touch-end handler. IsUnlocked
 * changes the order of the children and the text opacity.
 */
using System.Runtime.CompilerServices;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;

using UserInterface.Components;
using UserInterface.Controls.CommonMisc;

namespace UserInterface.Controls.CommonButtons
{
    public class CommonTabButton : ButtonBase, IHasRedDot, IFastAccess
    {
        Sprite asset_icon;

        bool use_touch_end_as_tap;

        BitmapBase asset_background;

        BitmapBase asset_selected;

        NewsIcon asset_red_dot;

        /// <summary>
        /// With no arguments, the tab uses the Asset_TabBtn_Product_ScPremium pair from
        /// UICT.Menu.CommonBundleName as its normal and selected images.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CommonTabButton() : this(UICT.Menu.CommonBundleName.Asset_TabBtn_Product_ScPremium,
                                      UICT.Menu.CommonBundleName.Asset_TabBtn_Product_ScPremiumSelected) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CommonTabButton(string normalImgPath, string selectedImgPath) : base(true, normalImgPath, selectedImgPath)
        {
            // The handlers are attached in the constructor, so the stage reset applies from the
            // first time the tab is added.
            AddedToStage += AddedToStageHandler;

            RemovedFromStage += RemovedFromStageHandler;
        }

        #region Initiated

        [MethodImpl(MethodImplOptions.NoInlining)]
        void AddedToStageHandler(object sender, System.EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void RemovedFromStageHandler(object sender, System.EventArgs e)
        {
            // Each child is checked for null because all of them are optional. A tab removed
            // before any asset is assigned still only touches the children it has.
            if (Textfield != null)
            {
                Textfield.Visible = true;
            }

            if (asset_background != null)
            {
                asset_background.Visible = false;
            }
            if (asset_selected != null)
            {
                asset_selected.Visible = false;
            }
            if (asset_red_dot != null)
            {
                asset_red_dot.Visible = false;
            }

            if (asset_icon != null)
            {
                asset_icon.Visible = false;
            }
        }

        #endregion

    #region Parameters

        public virtual bool IsSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Only a true value changes the handler wiring. A false value just stores the flag in
        /// use_touch_end_as_tap.
        /// </summary>
        public bool UseTouchEndAsTap
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // This line assigns and tests at once: it stores value and then branches on the
                // stored result.
                if (use_touch_end_as_tap = value)
                {
                    // Both the tap and end handlers are detached first, so that TouchEndHandler
                    // runs on a tap rather than at the end of every touch.
                    TouchTap -= TouchTapHandler;
                    TouchEnd -= TouchEndHandler;

                    // After this line, a tap runs TouchEndHandler, and touch end no longer
                    // triggers it.
                    TouchTap += TouchEndHandler;
                }
            }
        }

        public bool IsHightLighted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public BitmapBase AssetBackground
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                asset_background = value;
            }
        }

        public BitmapBase AssetSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                asset_selected = value;
            }
        }

        public NewsIcon AssetRedDot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                asset_red_dot = value;
            }
        }

        /// <summary>
        /// The value is not stored. Setting it before AssetRedDot is assigned has no lasting
        /// effect, so assign the red dot first.
        /// </summary>
        public bool ShowRedDot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (asset_red_dot != null)
                {
                    asset_red_dot.Visible = value;
                }
            }
        }

        public virtual bool IsUnlocked
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Has no effect while Textfield is null.
                if (Textfield != null)
                {
                    if (value)
                    {
                        // Mouse events reach the children in both branches.
                        base.MouseChildren = true;

                        // NumChildren - 1 is the top of the display list, so the text is drawn
                        // above every other child. It is then dimmed to half opacity.
                        SetChildIndex(Textfield, NumChildren - 1);

                        Textfield.Alpha = 0.5f;
                    }
                    else
                    {
                        base.MouseChildren = true;

                        if (asset_background != null)
                        {
                            // In the false case the background, if one is set, moves to the top
                            // and covers the other children, including the text. The text is then
                            // drawn at full opacity.
                            SetChildIndex(asset_background, NumChildren - 1);
                        }

                        Textfield.Alpha = 1.0f;
                    }
                }
            }
        }

        public Rectangle HitBounds
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

    #endregion

        #region Tigger

    #region Touch

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

    #endregion

        #region TouchDirection

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RepositionText()
        {
        }

    #endregion

        /// <summary>
        /// This forwards to the base, so the base tap behavior is kept. It is the handler
        /// UseTouchEndAsTap detaches from TouchTap.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void TouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            base.TouchTapHandler(sender, touchEvent);
        }

        /// <summary>
        /// This forwards to the base. UseTouchEndAsTap moves this handler from TouchEnd to
        /// TouchTap.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            base.TouchEndHandler(sender, touchEvent);
        }

        #endregion

        #region IFastAccess

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        #endregion
    }
}
