using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public class TouchManager
	{
		/// <summary>
		/// Public and mutable, so any caller can retune the thresholds for every TouchManager.
		/// </summary>
		public static int TAP_DELAY = 200;
		public static int HOLD_DELAY = 100;
		public static int TAP_MAX_DISTANCE = 4;
		public static int HOLD_MAX_DISTANCE = 16;

		/// <summary>
		/// Computed once when the type is initialized. Reassigning TAP_MAX_DISTANCE later does not
		/// update this value (4 gives 16). These lines must stay below their base fields, because
		/// static initializers run in textual order and would otherwise read 0.
		/// </summary>
		public static int TAP_MAX_DISTANCE_SQ = TAP_MAX_DISTANCE * TAP_MAX_DISTANCE;
		/// <summary>
		/// With the default of 16, this is 256.
		/// </summary>
		public static int HOLD_MAX_DISTANCE_SQ = HOLD_MAX_DISTANCE * HOLD_MAX_DISTANCE;
		#region Types
		/// <summary>
		/// Per-touch state, stored in activeControllers under the touch id.
		/// </summary>
		private class Controller
		{
			public bool primary;
			public float maxDistanceSq;
			public InteractiveObject topMost;

			[MethodImpl (MethodImplOptions.NoInlining)]
			public Controller ()
			{
			}

		}
		#endregion

		/// <summary>
		/// Static, so one gamepad is shared by every TouchManager.
		/// </summary>
		private static TouchGamepad touchGamePad;

		private Dictionary<ulong, Controller> activeControllers;
		/// <summary>
		/// Held weakly, so the focus target and stage can be collected while still referenced here.
		/// </summary>
		private WeakReference<InteractiveObject> focus;
		private WeakReference<Stage> activeStage;

		/// <summary>
		/// Static field initializers run before this body.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		static TouchManager ()
		{
		}

		private EventHandler focusChanged;
		public event EventHandler FocusChanged
		{
			add
			{
				focusChanged += value;
			}
			remove
			{
				focusChanged -= value;
			}
		}

		/// <summary>
		/// The setter is private, so focus changes only from inside this class.
		/// </summary>
		public InteractiveObject Focus
		{
			get
			{
				return null;
			}
			[MethodImpl (MethodImplOptions.NoInlining)]
			private set
			{
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		private void FocusRemovedFromStage (object sender, EventArgs e)
		{
		}

		public Stage ActiveStage
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private EventHandler controllerReset;
		public event EventHandler ControllerReset
		{
			add
			{
				controllerReset += value;
			}
			remove
			{
				controllerReset -= value;
			}
		}

		ulong primaryTouchId;
		/// <summary>
		/// A separate flag is needed because a ulong has no spare value that could mean "no primary
		/// touch".
		/// </summary>
		bool hasPrimaryTouch;
		private IntPtr processTouchProfilerEvent;

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void ProcessTouches (SWFComponent component)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void Reset ()
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		private void ProcessTouch (Controller controller, TouchGamepad.TouchInfo touchInfo, TouchEventArgs.TouchType eventType, SWFComponent component)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void ResetFocus ()
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		private void SetFocus (InteractiveObject next)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public TouchManager ()
		{
		}
	}
}
