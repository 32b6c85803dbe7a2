/*
 * Moves a handle sprite along a slot sprite, horizontally or vertically (YScroll), and keeps a
 * value in 0..1 that maps to the handle's position between minPos and maxPos. A touch begin on the
 * bar starts a drag. Each touch move places the handle, clamps it, recomputes the value from its
 * position and raises Change with the new and previous values. A touch end or a touch-manager
 * controller reset ends the drag. Setting Value or being added to the stage recomputes the range
 * from the slot and handle sizes and places the handle, clamping the value first; both sprites
 * must be assigned by then.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Logs;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Flash.Text;

namespace Ixtarex.Engine.UI.Controls
{
	public class ScrollBar : Control, IFastAccess
	{
		public delegate void ScrollBarChangeHandler(object sender, float newValue, float prevValue);

		private bool yScroll = false;

		public ScrollBarChangeHandler Change;

		protected float minPos = 0;
		protected float maxPos = 0;
		protected float value = 0;

		/// <summary>
		/// True from a touch begin until a touch end or a controller reset; touch moves are ignored
		/// while it is false.
		/// </summary>
		protected bool captureInputs = false;
		public bool YScroll { [MethodImpl(MethodImplOptions.NoInlining)] set { yScroll = value; } }

		public float Value { [MethodImpl(MethodImplOptions.NoInlining)] set { this.value = value; GetBoundsAndMoveItAllAround(); } }

		protected Sprite slot = null;
		protected Sprite handle = null;

		/// <summary>
		/// Where the finger holds the handle, from its centre, while it is dragged.
		/// </summary>
		private Vector2 dragOffset;

		#region Fast Access

		private static Dictionary<FastTokenKey, int> __FastAccessMap = null;

		#endregion
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ScrollBar() : base()
		{
			MouseEnabled = true;
			AddedToStage += AddedToStageHandler;
			RemovedFromStage += RemovedFromStageHandler;
			TouchBegin += TouchBeginHandler;
			TouchMove += TouchMoveHandler;
			TouchEnd += TouchEndHandler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddedToStageHandler(object sender, System.EventArgs e)
		{
			HandleAddedToStageHandler(sender, e);
			FlashEngine.Instance.TouchManager.ControllerReset += ControllerResetHandler;

			GetBoundsAndMoveItAllAround();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemovedFromStageHandler(object sender, System.EventArgs e)
		{
			HandleRemovedFromStageHandler(sender, e);
			FlashEngine.Instance.TouchManager.ControllerReset -= ControllerResetHandler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TouchBeginHandler(object sender, TouchEventArgs e)
		{
			if (slot == null && handle == null) {
				Log.Error("ERROR: both slots are null");
				return;
			}

			if (!yScroll) {
				// The touch x is compared with the handle's span in the bar's space, from slot.X +
				// handle.X to that plus handle.Width: before it, after it or on it.
				if (e.LocalX < slot.X + handle.X) {
					slot.X = e.LocalX;

					e.Defer();

					StartDraggingHandle(new Vector2(0, 0));
				}
				else if (e.LocalX > slot.X + handle.X + handle.Width) {
					slot.X = e.LocalX - handle.Width;

					e.Defer();

					StartDraggingHandle(new Vector2(0, 0));
				}
				else {
					// On the handle, the offset is measured from its centre along x, so the handle
					// does not jump under the finger. Example: slot.X 0, handle.X 40, width 20 and
					// a touch at 55 give an offset of 55 - 40 - 10 = 5.
					StartDraggingHandle(new Vector2(e.LocalX - (slot.X + handle.X) - (handle.Width / 2.0f), e.LocalY - (slot.Y + handle.Y)));

					e.Defer();
				}
			}
			else {
				if (e.LocalY < slot.Y + handle.Y) {
					slot.Y = e.LocalY;

					e.Defer();

					StartDraggingHandle(new Vector2(0, 0));
				} else if (e.LocalY > slot.Y + handle.Y+ handle.Height) {
					slot.Y = e.LocalY - handle.Height;

					e.Defer();

					StartDraggingHandle(new Vector2(0, 0));
				}
				else {
					StartDraggingHandle(new Vector2(e.LocalX - (slot.X + handle.X), e.LocalY - (slot.Y + handle.Y) - (handle.Height / 2.0f)));

					e.Defer();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TouchMoveHandler(object sender, TouchEventArgs e)
		{
			if (captureInputs == false)
			{
				return;
			}

			if (!yScroll) {
				e.Defer();

				// This is the inverse of the touch-begin offset: with offset 5, slot.X 0 and width
				// 20, a finger at 55 keeps handle.X at 40, and a finger at 65 moves it to 50.
				handle.X = e.LocalX - (dragOffset.X + (slot.X + handle.Width / 2.0f));;

				CapHandlePos();

				float prevValue = value;

				// Example: minPos 0, maxPos 80 and handle.X 20 give 0.25. A range no wider than
				// float.Epsilon gives 0 instead of dividing by it.
				value = (maxPos - minPos) > float.Epsilon ? (handle.X - minPos) / (maxPos - minPos) : 0;
				
				if (Change != null)
				{
					// Raised on every captured move, even when the value did not change.
					Change(this, value, prevValue);
				}
			}
			else {
				e.Defer();

				handle.Y = e.LocalY - (dragOffset.Y + (slot.Y + handle.Height / 2.0f));;

				CapHandlePos();

				float prevValue = value;

				value = (maxPos - minPos) > float.Epsilon ? (handle.Y - minPos) / (maxPos - minPos) : 0;
				
				if (Change != null)
				{
					Change(this, value, prevValue);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TouchEndHandler(object sender, TouchEventArgs e)
		{
			if (captureInputs == false)
			{
				return;
			}
			captureInputs = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ControllerResetHandler(object sender, System.EventArgs e)
		{
			captureInputs = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void GetBoundsAndMoveItAllAround()
		{
			float slotW;
			float slotH;
			float slider;

			float handlerW;
			float handlerH;
			// This local shadows the field (this.value); it holds the slot's length along the
			// scroll axis.
			float value;

			Flash.Geom.Rectangle bounds;

			if (!yScroll) {
				// Example: slot bounds X 0, slot width 100 and handle width 20 give minPos 0 and
				// maxPos 80, the range of the handle's left edge.
				bounds = slot.GetBounds(slot);

				Break.IfNull(bounds);

				slotW = slot.Width;
				slotH = slot.Height;
				slider = bounds.X;
				value = slotW;

				bounds = handle.GetBounds(handle);

				Break.IfNull(bounds);

				handlerW = handle.Width;
				handlerH = handle.Height;

				minPos = slider;
				maxPos = slider + value - handlerW;
			}
			else {
				bounds = slot.GetBounds(slot);

				Break.IfNull(bounds);

				slotW = slot.Width;
				slotH = slot.Height;
				slider = bounds.Y;
				value = slotH;

				bounds = handle.GetBounds(handle);

				Break.IfNull(bounds);

				handlerW = handle.Width;
				handlerH = handle.Height;

				minPos = slider;
				maxPos = slider + value - handlerH;
			}

			// A value outside 0..1 clears VALIDATED and revalidates (brought back into 0..1) before
			// the handle is placed.
			if (this.value < 0 || this.value > 1) {
				// Validate clamps the value, so 1.3 becomes 1 and the handle lands on maxPos.
				SetFlag(Flag.VALIDATED, false);

				Validate();
			}

			if (!yScroll) {
				// Example: value 0.5 with minPos 0 and maxPos 80 puts handle.X at 40.
				handle.X = ((maxPos - minPos) * this.value) + minPos;
			}
			else {
				handle.Y = ((maxPos - minPos) * this.value) + minPos;
			}
		}

		/// <summary>
		/// A scroll bar is valid with its value within 0..1.
		/// </summary>
		public override void Validate()
		{
			this.value = System.Math.Min(System.Math.Max(this.value, 0f), 1f);
			base.Validate();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void StartDraggingHandle(Vector2 deltaPos)
		{
			// TouchMoveHandler reads this offset for as long as captureInputs stays true.
			dragOffset = deltaPos;
			captureInputs = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CapHandlePos()
		{
			if (!yScroll) {
				// When the handle is as long as the slot or longer, maxPos <= minPos and the
				// handle is pinned to minPos. This test runs first, so maxPos never wins in that
				// case.
				if ((handle.X < minPos) || (maxPos <= minPos)) {
					handle.X = minPos;
				}
				else if (handle.X > maxPos) {
					handle.X = maxPos;
				}
			}
			else {
				if ((handle.Y < minPos) || (maxPos <= minPos)) {
					handle.Y = minPos;
				}
				else if (handle.Y > maxPos) {
					handle.Y = maxPos;
				}
			}
		}

		#region Fast Access

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
				default:
				{
					// The bar has no tokens of its own; each one goes to the generic handler.
					GenericFastAccess.SetFastValue(this, token, level, value);
					break;
				}
			}
		}

		#endregion
	}
}
