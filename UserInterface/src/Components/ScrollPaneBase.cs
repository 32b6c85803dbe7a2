/*
 * Extends the engine's ScrollPane with two write-only flags, movement and bounds methods, and
 * touch handlers. It implements IFastAccess explicitly, so SetFastValue is reachable only through
 * an IFastAccess reference.
 */
using System;
using System.Runtime;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine;

namespace UserInterface.Components
{
	public class ScrollPaneBase : ScrollPane, IFastAccess
	{
		public bool IsLocked
		{
			set { }
		}
		public bool PreventEventPropagation
		{
			set { }
		}
		public ScrollPaneBase()
		{ }
		private void RemovedFromStageHandler(object sender, System.EventArgs e)
		{
		}
		private void RemoveTouchListeners()
		{
		}
		/// <summary>
		/// This override replaces the base ScrollPane's touch-begin handling; the base behaviour
		/// runs only where base.TouchBeginHandler is called.
		/// </summary>
		protected override void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		private void StageCaptureTouchHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		private void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		private void CheckPreventPropagation(TouchEventArgs touchEvent)
		{
		}
		public void MoveBy(Vector2 delta)
		{
		}
		public void SetBounds(Rectangle bounds, bool setMask = false)
		{
		}
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
