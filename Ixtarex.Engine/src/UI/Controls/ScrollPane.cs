/*
 * ScrollPane lets the user drag its Content inside a rectangle taken from the Bounds sprite, and
 * lets the content glide on after release. Once the pane is on the stage with content, it hooks
 * the content's touch begin and end. A touch begin captures the touch and hooks move, end and
 * cancel on the pane; each move shifts the content by the finger's step through MoveBy. The
 * release replaces these with an enter-frame handler that keeps applying the last step, shrinking
 * it by a tenth each frame. Leaving the stage unhooks the content and stops the glide.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine.UI.Controls
{
    public class ScrollPane : ContainerControl, IFastAccess
    {
        public delegate void ScrollPaneChange(object sender);

        public ScrollPane.ScrollPaneChange Change;
        public Sprite Content { set; private get; }
        public Sprite Bounds { set; private get; }

        public bool ScrollHorizontally { set; private get; }
        public bool ScrollVertically { set; private get; }
        public float PositionRatioX { set; private get; }
        public float PositionRatioY { set; private get; }
        public float ThrowMultiplier { set { throwMultiplier = value; } }
        public bool ShowBounds { set { showBounds = value; } }

        /// <summary>
        /// _triggerDrag is true between StartDragging and StopDragging; TouchEndHandler uses it so
        /// that it releases only a touch this pane captured.
        /// </summary>
        private bool _triggerDrag = false;
        private bool _triggerThrow = false;

        private float throwMultiplier = 15;

        protected bool showBounds;

        /// <summary>
        /// Defines the content's allowed range: MoveBy keeps the content's offset from this
        /// rectangle's origin between minus its width (or height) and zero.
        /// </summary>
        private Rectangle boundsRect = new Rectangle();

        public ScrollPane()
        {
            this.AddEventListener(EventType.ADDED_TO_STAGE, AddedToStageHandler);
            this.AddEventListener(EventType.REMOVED_FROM_STAGE, RemoveToStageHandler); 
        }

        /// <summary>
        /// The pane takes touches once it is on a stage with its content.
        /// </summary>
        private void AddedToStageHandler(object sender, EventArgs e)
        {
            // Without content nothing is hooked, and a Content set later is not picked up until
            // the pane is added to a stage again.
            if (this.Content != null)
            {
                this.Init();
            }
        }

        private void RemoveToStageHandler(object sender, EventArgs e)
        {
            if (this.Content != null)
            {
                this.Content.TouchBegin -= TouchBeginHandler;
                this.Content.TouchEnd -= TouchEndHandler;
            }
            this.StopThrowEffect();
        }

        /// <summary>
        /// The content's moves reach the pane's own handler once a drag has started.
        /// </summary>
        protected virtual void Init()
        {
            this.Content.MouseEnabled = true;
            this.Content.AddEventListener(EventType.TOUCH_BEGIN, TouchBeginHandler);
            this.Content.AddEventListener(EventType.TOUCH_END, TouchEndHandler);

            this.ShowOrHideBounds();
			
			this.SetBoundsRect();
        }

        protected virtual void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
			// Touches on other children of the pane are left alone, so controls inside it keep
			// their own touches; touches on the content itself or on the pane start a drag.
			if (touchEvent.Target != Content && touchEvent.Target != this && IsMyChild(touchEvent.Target))
			{
				return;
			}
			
			this.StopThrowEffect();

            touchEvent.Capture();
			// StartDragging resets lastTouch to zero, so the real touch point has to be stored
			// after it; in the other order, the first move would jump by the whole stage position.
			this.StartDragging();
			// The drag moves the content by the finger's moves from here.
			lastTouch = touchEvent.LocationInStage;
        }

        protected virtual void TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Releases the touch only when this pane captured it.
            if (_triggerDrag)
            {
                touchEvent.Release();
            }

            this.StopDragging();
        }

		private void SetBoundsRect()
		{
			// The bounds sprite's area in the pane's space.
			boundsRect = this.Bounds.GetBounds(this); 
			// The bounds are read again when the delayed call fires (on the next tick of the UI's
			// ticker), replacing the first value.
			Ixtarex.Engine.UI.Animation.Tween.DelayedCall(0f, p => { boundsRect = this.Bounds.GetBounds(this);}); 
		}
		
        private void StartDragging()
        {
            this.StopThrowEffect();
			
            // Move, end and cancel are heard on the pane only while a drag is running.
            this.AddEventListener(EventType.TOUCH_MOVE, StageTouchMoveHandler);
            this.AddEventListener(EventType.TOUCH_END, StageTouchEndHandler);
            this.AddEventListener(EventType.TOUCH_CANCEL, StageTouchEndHandler);
            
			lastTouch = Vector2.Zero;	
			
			_triggerDrag = true;
        }
		
		Vector2 delta;
		Vector2 lastTouch;


        private void StopDragging()
        {
            this.RemoveEventListener(EventType.TOUCH_MOVE, StageTouchMoveHandler);
            this.RemoveEventListener(EventType.TOUCH_END, StageTouchEndHandler);
            this.RemoveEventListener(EventType.TOUCH_CANCEL, StageTouchEndHandler);
            // Every stop starts the glide, whether or not the finger moved; with a zero step the
            // glide moves nothing.
            this.StartThrowEffect();
			
			_triggerDrag = false;
        }

        private void StartThrowEffect()
        {
            this.AddEventListener(EventType.ENTER_FRAME, ThrowUpdateHandler);
            _triggerThrow = true;
        }

        private void StopThrowEffect()
        {
            this.RemoveEventListener(EventType.ENTER_FRAME, ThrowUpdateHandler);
            _triggerThrow = false;
        }

        private void ThrowUpdateHandler(object sender, EventArgs e)
        {
            // With an empty bounds area the glide does nothing.
            if (boundsRect.GetArea() > 0)
            {
                // Example: a last step of 10 pixels becomes 9, then 8.1, and so on; on the 66th
                // frame it falls below 0.01 and is set to 0.
                delta.X *= 0.9f;
                delta.Y *= 0.9f;

                if (delta.X < 0.01f && delta.X > -0.01f)
                {
                    delta.X = 0;
                }
                if (delta.Y < 0.01f && delta.Y > -0.01f)
                {
                    delta.Y = 0;
                }

                this.MoveBy(delta);
            }
        }

        private void ShowOrHideBounds()
        {
            MovieClip boundsMC = this.Bounds as MovieClip;
            if (boundsMC != null)
            {
                boundsMC.Visible = this.showBounds;
            }
        }

        protected void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
            // The step from the previous touch point stays in delta, and the glide reuses it after
            // release.
            delta = touchEvent.LocationInStage - lastTouch; 
				
            this.MoveBy(delta);
			
            lastTouch = touchEvent.LocationInStage;
			
			this.StopThrowEffect();
		}
		
		protected void MoveBy(Vector2 delta)
		{
			// Works on the content's offset from the rectangle's origin, clamped to the range
			// -Width to 0. Example: bounds X 50, width 200 and Content.X 40; a step of -30 gives
			// offset -40 and Content.X 10, while a step of +30 gives 20, clamped to 0, so
			// Content.X becomes 50.
			float temp 		= this.Content.X - boundsRect.X;
			temp 			+= delta.X;
			temp 			= temp > 0f ? 0f : temp < -boundsRect.Width ? -boundsRect.Width : temp;
			Content.X 		= temp + boundsRect.X;
			
			temp 			= this.Content.Y - boundsRect.Y;
			temp 			+= delta.Y;
			temp 			= temp > 0f ? 0f : temp < -boundsRect.Height ? -boundsRect.Height : temp;
			Content.Y 		= temp + boundsRect.Y;
			
		}

        protected void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.StopDragging();
            
			touchEvent.Release();
		}
		
		
		
		
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// A level 0 token calls a touch handler with the two arguments packed in value. A level 1
        /// token sets the property of that name, casting value to its type. Other tokens do
        /// nothing.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (level)
            {
                case 0:
            switch(token)
			{
				case 162: // .StageTouchMoveHandler
                    this.StageTouchMoveHandler(value.GetArgAt(0), (TouchEventArgs)value.GetArgAt(1));
				return;
				case 228: // .StageTouchEndHandler
                    this.StageTouchEndHandler(value.GetArgAt(0), (TouchEventArgs)value.GetArgAt(1));
				return;
			}
                    break;
                case 1: if (__FastAccessMap == null) { __FastAccessMap = new Dictionary<FastTokenKey, int>(); }; __FastAccessMap[new FastTokenKey(998258487, level)] = token; 
            switch(token)
			{
				case 223: // .Content
                    this.Content = (Sprite)value;
                    break;
				case 24: // .Bounds
                    this.Bounds = (Sprite)value;
                    break;
				case 197: // .ScrollHorizontally
                    this.ScrollHorizontally = (bool)value;
                    break;
				case 199: // .ScrollVertically
                    this.ScrollVertically = (bool)value;
                    break;
				case 236: // .PositionRatioX
                    this.PositionRatioX = (float)value;
                    break;
				case 237: // .PositionRatioY
                    this.PositionRatioY = (float)value;
                    break;
				case 243: // .ThrowMultiplier
                    this.ThrowMultiplier = (float)value;
                    break;
				case 45: // .ShowBounds
                    this.ShowBounds = (bool)value;
                    break;
			}
                    break;
            }
        }
    }
}
