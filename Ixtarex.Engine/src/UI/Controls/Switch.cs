/*
 * Switch is a CheckBox that toggles when its knob is slid and released, not when it is tapped. A
 * touch begin on one of its direct children captures the touch and records how far the finger is
 * from that child's position, clamped between minPos and maxPos. A touch end on that child toggles
 * the box and moves the child to the finger's X minus that distance, clamped the same way. The
 * range comes from the bg child's bounds when the switch reaches the stage, and a controller reset
 * clears the capture flag.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Controls;
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine.UI.Controls
{
    public class Switch: CheckBox, IFastAccess
    {
        protected MovieClip bg;

        protected Rectangle boundsRectangle = new Rectangle();
        /// <summary>
        /// minPos and maxPos stay 0 when there is no bg child, so every knob position then clamps
        /// to 0.
        /// </summary>
        protected float minPos;
        protected float maxPos;
        protected float touchOffset = 0f;
        protected float padding = 0f;
        /// <summary>
        /// A touch begin on a child sets this, and only a controller reset clears it; move and end
        /// do nothing while it is false.
        /// </summary>
        protected bool captureInputs;

        public Switch()
        {
            this.AddEventListener(EventType.ADDED_TO_STAGE, AddedToStageHandler);
            this.AddEventListener(EventType.REMOVED_FROM_STAGE, RemovedFromStageHandler);

            this.captureInputs   = false;
        }

        /// <summary>
        /// The knob moves between the ends of "bg", when the switch has one.
        /// </summary>
        private void AddedToStageHandler(object sender, EventArgs e)
        {
            this.TouchBegin += TouchBeginHandler;
            this.TouchMove += TouchMoveHandler;
            this.TouchEnd += TouchEndHandler;
            FlashEngine.Instance.TouchManager.ControllerReset += ControllerResetHandler;
            if (this.GetChildByName("bg") != null)
            {
                EvaluateBounds();
                // Example: bg at X 10 with width 100 and padding 0 gives a range of 10 to 110.
                minPos = boundsRectangle.X + padding;
                maxPos = boundsRectangle.X + boundsRectangle.Width - padding;
            }
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            this.TouchBegin -= TouchBeginHandler;
            this.TouchMove -= TouchMoveHandler;
            this.TouchEnd -= TouchEndHandler;
            FlashEngine.Instance.TouchManager.ControllerReset -= ControllerResetHandler;
        }

        /// <summary>
        /// A switch toggles when the knob is released (TouchEndHandler), not on the tap that
        /// follows the release.
        /// </summary>
        protected override void TapHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void TouchBeginHandler(object sender, TouchEventArgs e)
        {
            // Children are checked from the top-most down, and only a direct child that is the
            // touch target counts.
            for (int i = this.GetNumChildren() - 1; i >= 0; --i)
            {
                DisplayObject child = this.GetChildAt(i);
				if (child == e.Target)
                {
                    this.captureInputs = true;
                    e.Capture();

                    float position = child.X;
                    if (position < minPos)
                    {
                        position = minPos;
                    }
                    else if (position > maxPos)
                    {
                        position = maxPos;
                    }
                    // Example: touching a child at X 30 at stage X 45 gives an offset of 15; a
                    // release at stage X 95 then places the child at 80.
                    touchOffset = e.LocationInStage.X - position;
                    break;
                }
            }
        }

        private void TouchMoveHandler(object sender, TouchEventArgs e)
        {
            if (this.captureInputs == false)
            {
                return;
            }
        }

        private void TouchEndHandler(object sender, TouchEventArgs e)
        {
            if (this.captureInputs == false)
            {
                return;
            }

            for (int i = this.GetNumChildren() - 1; i >= 0; --i)
            {
                DisplayObject child = this.GetChildAt(i);
                if (this.GetChildAt(i) == e.Target)
                {
                    float pos = e.LocationInStage.X - touchOffset;

                    // clamp the position of the stamp
                    if (pos < minPos)
                    {
                        pos = minPos;
                    }
                    else if (pos > maxPos)
                    {
                        pos = maxPos;
                    }

                    // The box toggles before the knob moves, on every release over a child while
                    // capturing, however far the knob was dragged.
                    this.Toggle();

                    child.X = pos;
                    break;
                }
            }
        }

        private void ControllerResetHandler(object sender, EventArgs e)
        {
            captureInputs = false;
        }

        private void EvaluateBounds()
        {
            Rectangle localBounds = new Rectangle();
            // The local bounds give a size at origin 0,0; if bg is a MovieClip, its own position
            // and size replace them.
            localBounds = this.GetMovie().GetChildByName("bg").GetLocalBounds();
            this.boundsRectangle.SetTo(0, 0, localBounds.Width, localBounds.Height);

            MovieClip backgroundMc = this.GetMovie().GetChildByName("bg") as MovieClip;
            if (backgroundMc != null)
            {
                boundsRectangle.SetTo(backgroundMc.X, backgroundMc.Y, backgroundMc.Width, backgroundMc.Height);
            }
        }

        protected void GotoFinalPosition()
        {
        }

        /// <summary>
        /// The body is empty, so the base's StartTransition never runs for a switch.
        /// </summary>
        protected override void StartTransition()
        {
        }
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// A level 0 token calls ControllerResetHandler with the two arguments packed in value; a
        /// level 1 call only records its token.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (level)
            {
                case 0:
            switch(token)
			{
				case 323: // .ControllerResetHandler
                    this.ControllerResetHandler(value.GetArgAt(0), (System.EventArgs)value.GetArgAt(1));
				return;
			}
                    break;
                case 1: if (__FastAccessMap == null) { __FastAccessMap = new Dictionary<FastTokenKey, int>(); }; __FastAccessMap[new FastTokenKey(998258487, level)] = token; 
            break;
            }
        }
    }
}
