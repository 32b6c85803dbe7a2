/*
 * A volume slider built on ScrollSliderBase, which receives the track and handle sprites from the
 * constructor. It keeps the slider position in a float field that callers set through Value. It
 * overrides the base's bounds and drag-start hooks, so base logic calling those virtuals runs
 * these versions. Private handlers for added-to-stage, removed-from-stage, touch-begin and
 * stage-capture touch-end take the sender-and-args shape that event subscriptions use.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using System.Runtime.CompilerServices;
using M = System.Runtime.CompilerServices.MethodImplAttribute;
using O = System.Runtime.CompilerServices.MethodImplOptions;

namespace UserInterface.Menus.Setting.Controls
{
    public class VolumeSlider : ScrollSliderBase, IFastAccess
    {
        #region --- MEMBERS ---

        /// <summary>
        /// Holds exactly what the Value setter is given; this class applies no clamping to it.
        /// </summary>
        private float sliderValue;

        #endregion

        #region --- PROPERTIES ---

        /// <summary>
        /// The value of the position of the slider.
        /// The range goes from 0.0f to 1.0f, where 0.0f is the MinimumRange, and 1.0f is the MaximumRange
        /// </summary>
        public float Value { [M(O.NoInlining)] set { sliderValue = value; } }

        #endregion

        #region --- CONSTRUCTORS ---

        /// <summary>
        /// Takes the track and the handle, as ScrollSliderBase does.
        /// </summary>
        [M(O.NoInlining)]
        public VolumeSlider(Sprite track, Sprite handle)
            : base(track, handle)
        {
        }

        #endregion

        #region --- METHODS (PROTECTED) ---

        [M(O.NoInlining)]
        protected override void GetBoundsAndMoveItAllAround()
        {
        }

        #endregion

        #region --- METHODS (PRIVATE) ---

        [M(O.NoInlining)]
        protected override void StartDraggingHandle(Ixtarex.Engine.Vector2 deltaPos)
        {
        }

        [M(O.NoInlining)]
        private void AddedToStageHandler(object sender, System.EventArgs e)
        {
        }

        [M(O.NoInlining)]
        private void RemovedFromStageHandler(object sender, System.EventArgs e)
        {
        }

        [M(O.NoInlining)]
        private void TouchBeginHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs e)
        {
        }

        [M(O.NoInlining)]
        private void StageCaptureTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
        }

        [M(O.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        #endregion
    }
}
