/*
 * Wraps ButtonBase as a text button whose constructor overloads only decide what reaches the base:
 * the background image, centering, text-field adjustment and, in the longer overloads, the height
 * ratio and default shadow. Named arguments place each value in the matching base parameter
 * whatever the base's order, and any base parameter left unnamed keeps its own default. The one
 * shown flow of state is SetDisabledState, which lets the base switch state before the text
 * refreshes. Touch handlers, throbber setters and bound helpers are the members callers and
 * subclasses reach.
 */
using System.Runtime.CompilerServices;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;

using UserInterface.Components;

namespace UserInterface.Controls.CommonButtons
{
    /// <summary>
    /// General text button built on ButtonBase. Constructors differ only in what they pass to the
    /// base.
    /// </summary>
    public class SimpleButton : ButtonBase, IFastAccess
    {
        /// <summary>
        /// Defaults to the long common button, not centered, with the text field left unadjusted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SimpleButton() : base(backgroundImgPath: "ui_common_button_long",
                                     isCentered       : false,
                                     adjustTextfield   : false) { }

        /// <summary>
        /// Same as the parameterless constructor but with a caller-chosen background; centering and
        /// text adjustment both stay false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SimpleButton(string background) : base(backgroundImgPath: background,
                                                      isCentered       : false,
                                                      adjustTextfield   : false) { }

        /// <summary>
        /// Adds only the centering choice, so SimpleButton("ui_common_button_long", true) gives the
        /// default background centered, with the text field still unadjusted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SimpleButton(string background, bool isCentered) : base(backgroundImgPath: background,
                                                                       isCentered       : isCentered,
                                                                       adjustTextfield   : false) { }

        /// <summary>
        /// One of two overloads that forward heightBoundRatio; unlike the five-argument one it
        /// fixes adjustTextfield to false and does not name useDefaultShadow, so the base's default
        /// for it applies.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SimpleButton(string background, bool isCentered, float heightBoundRatio) : base(backgroundImgPath: background,
                                                                                                isCentered       : isCentered,
                                                                                                adjustTextfield   : false,
                                                                                                heightBoundRatio : heightBoundRatio) { }

        /// <summary>
        /// Use this overload to choose the text-field adjustment. The shorter overloads always pass
        /// false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SimpleButton(string background, bool isCentered, bool adjustTextfield) : base(backgroundImgPath: background,
                                                                                            isCentered       : isCentered,
                                                                                            adjustTextfield   : adjustTextfield) { }
        /// <summary>
        /// The only overload that forwards useDefaultShadow.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SimpleButton(string background, bool isCentered, bool adjustTextfield, bool useDefaultShadow, float heightBoundRatio) : base(backgroundImgPath: background,
                                                                                                                                            isCentered: isCentered,
                                                                                                                                            adjustTextfield: adjustTextfield,
                                                                                                                                            useDefaultShadow: useDefaultShadow,
                                                                                                                                            heightBoundRatio: heightBoundRatio)
        {
        }

        #region Initiated

        /// <summary>
        /// Has the (sender, EventArgs) shape of a stage event handler, the same shape
        /// CommonTabButton subscribes to AddedToStage.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AddedToStageHandler(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Shares the handler shape of the added-to-stage method above, for the matching remove
        /// event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RemovedFromStageHandler(object sender, System.EventArgs e)
        {
        }

    #endregion

    #region Parameter

        /// <summary>
        /// Virtual and set-only, so subclasses can override it and callers can assign it but never
        /// read it back.
        /// </summary>
        public virtual bool ShowThrobber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Nullable, so null is a valid value alongside a concrete vertical position.
        /// </summary>
        public float? ThrobberY
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        #endregion

        #region Trigger

        #region Touch

        /// <summary>
        /// Overrides the base touch-begin handler without calling base, so the base's begin
        /// handling does not run for this button.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Takes TouchEventArgs, the signature of a touch-end listener, and is private, so only
        /// code in this class can subscribe it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

    #endregion

        #endregion

        #region Operations

        /// <summary>
        /// Its default for adjustTextfield is true, while the constructors without that parameter
        /// pass false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddBackground(string asset, bool isCentered = false, bool adjustTextfield = true)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Center()
        {
        }

    #endregion

        #region Public Methods

        /// <summary>
        /// Takes no argument, while ResetBound below takes the Rectangle to use.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetBounds()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetBound(Rectangle bound)
        {
        }

        /// <summary>
        /// Public, so callers can redraw the text after changing it; SetDisabledState also calls
        /// it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshTextDisplay()
        {
        }

        #endregion

        #region Generation

        #region States

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetDisabledState()
        {
            base.SetDisabledState();
            // Runs after the base switches state, so the text picks up the disabled look.
            RefreshTextDisplay();
        }
    #endregion

    #endregion

    #region IFastAccess

        /// <summary>
        /// Explicit interface member, so it is reachable only through an IFastAccess reference; its
        /// empty body ignores every token, level and value, unlike the switch in ActionButton.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

    #endregion
    }
}
