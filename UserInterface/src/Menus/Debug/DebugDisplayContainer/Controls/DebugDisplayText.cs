using System;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.Debug.DebugDisplayContainer.Controls
{
	/// <summary>
	/// A debug text shown over the game that can answer a touch.
	/// </summary>
	public class DebugDisplayText : TextBase
	{
		private Action _touchCallback;

		public string DisplayText
		{
			set { Text = value; }
		}

		/// <summary>
		/// Calls callback on each touch that ends on the text, until StopListeningTouch.
		/// </summary>
		public void ListenForTouch(Action callback)
		{
			StopListeningTouch();
			_touchCallback = callback;
			TouchEnd += TouchEndHandler;
		}

		public void StopListeningTouch()
		{
			TouchEnd -= TouchEndHandler;
			_touchCallback = null;
		}

		private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			_touchCallback?.Invoke();
		}
	}
}
