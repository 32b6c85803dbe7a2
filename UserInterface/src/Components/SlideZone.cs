/*
 * A ControlBase that declares a touch-slide zone. It has a handler for touch begin on the zone and
 * handlers for touch move, touch end and capture on the stage. A pair of helpers adds and removes
 * the capture listeners. Its callbacks and positions use Vector2: the MoveMethod action,
 * LastPosition, and the MoveEndDelegate event. The constructor takes the zone's width and height
 * as floats.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using System.Collections.Generic;
namespace UserInterface.Components
{
    public class SlideZone : ControlBase, global::Ixtarex.Aspects.IFastAccess
    {
        private bool _doSlide;
        /// <summary>
        /// Static, so every SlideZone instance shares this map, apart from the one ControlBase
        /// declares.
        /// </summary>
        private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Write-only, with no getter, so callers can set it but never read it back; LastPosition
        /// and DoSlide are the same.
        /// </summary>
        public Action<Vector2> MoveMethod
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                return;
            }
        }
        public Vector2 LastPosition
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                return;
            }
        }
        /// <summary>
        /// Heard with the move a slide ended on.
        /// </summary>
        public event Action<Vector2> MoveEndDelegate;
        public bool DoSlide
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                return;
            }
        }
        /// <summary>
        /// There is no parameterless constructor, so creating a SlideZone always needs a width and
        /// a height.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SlideZone(float width, float height) { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddedToStageHandler(object sender, EventArgs e) { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RemovedFromStageHandler(object sender, EventArgs e) { }
        /// <summary>
        /// The touch handlers take TouchEventArgs, while the stage added and removed handlers take
        /// plain EventArgs.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void TouchBeginHandler(object sender, global::Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent) { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void StageTouchEndHandler(object sender, global::Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent) { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void StageTouchMoveHandler(object sender, global::Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent) { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddTouchCaptureListeners() { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RemoveTouchCaptureListeners() { }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void StageCaptureTouchHandler(object sender, global::Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent) { }
        /// <summary>
        /// Explicit interface member, reachable only through an IFastAccess reference.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) { }
    }
}
