/*
 * Turns the device's recorded touch events into touch and focus events on display objects. The
 * shared TouchGamepad is read once per frame into a cache, and every ProcessTouches call in that
 * frame replays the cache against its own component's stage. A Began event finds the front-most
 * hit object with TopMost and starts a Controller for that finger. Later moves and the end go
 * through ProcessTouch to that object, or to whatever captured the touch, and a short, still touch
 * also gets a tap. Beginning a touch moves focus to the touched object through SetFocus.
 */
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
		/// Where the last touch handed to a display object was, in stage pixels.
		/// </summary>
		public static Vector2 LastTouch { get; private set; }

		/// <summary>
		/// Milliseconds: a touch that ends within this long after it began can count as a tap.
		/// </summary>
		public static int TAP_DELAY = 200;
		public static int HOLD_DELAY = 100;
		public static int TAP_MAX_DISTANCE = 4;
		public static int HOLD_MAX_DISTANCE = 16;

		/// <summary>
		/// Squared once at type initialisation (4 * 4 = 16), so assigning TAP_MAX_DISTANCE later
		/// does not change it; squared values let distances be compared without a square root.
		/// </summary>
		public static int TAP_MAX_DISTANCE_SQ = TAP_MAX_DISTANCE * TAP_MAX_DISTANCE;
		public static int HOLD_MAX_DISTANCE_SQ = HOLD_MAX_DISTANCE * HOLD_MAX_DISTANCE;
		#region Types
		private class Controller
		{
			/// <summary>
			/// True for the first finger that began while no primary touch was active; without
			/// multitouch, only that finger's events are handled.
			/// </summary>
			public bool primary;
			/// <summary>
			/// The largest squared distance from start seen over the touch's life, not the current
			/// distance, so moving away and back still rules out a tap.
			/// </summary>
			public float maxDistanceSq;
			/// <summary>
			/// The object hit when the touch began; it always gets the begin and tap events, and
			/// its Stage decides which component handles the later events.
			/// </summary>
			public InteractiveObject topMost;
			/// <summary>
			/// The object that captured the touch: it gets the touch's moves and end.
			/// </summary>
			public InteractiveObject capturer;
			public Vector2 start;
			/// <summary>
			/// Device time, in seconds, of the Began event.
			/// </summary>
			public double startTime;
			/// <summary>
			/// Where the finger was at the touch's last event.
			/// </summary>
			public Vector2 last;

			[MethodImpl (MethodImplOptions.NoInlining)]
			public Controller ()
			{
			}

		}
		#endregion

		/// <summary>
		/// One device shared by all TouchManager instances, created with recording switched on when
		/// the type is first used.
		/// </summary>
		private static TouchGamepad touchGamePad;

		/// <summary>
		/// Controllers for fingers that are down, keyed by the device's touch Id; an entry is
		/// removed when its touch ends or is cancelled, or by Reset.
		/// </summary>
		private Dictionary<ulong, Controller> activeControllers;
		/// <summary>
		/// Weak, so focus does not keep an object alive; Focus reads null once the object is
		/// collected.
		/// </summary>
		private WeakReference<InteractiveObject> focus;
		private WeakReference<Stage> activeStage;

		[MethodImpl (MethodImplOptions.NoInlining)]
		static TouchManager ()
		{
			touchGamePad = new TouchGamepad();
			touchGamePad.SetRecordEvents(true);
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

		public InteractiveObject Focus
		{
			get
			{
				return focus != null && focus.TryGetTarget(out InteractiveObject target) ? target : null;
			}
			[MethodImpl (MethodImplOptions.NoInlining)]
			private set
			{
				focus = value == null ? null : new WeakReference<InteractiveObject>(value);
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
		bool hasPrimaryTouch;
		/// <summary>
		/// Frame whose events frameTouches holds; starting at -1 makes the first call read the
		/// device.
		/// </summary>
		private int touchesFrame = -1;
		private List<TouchGamepad.TouchInfo> frameTouches = new List<TouchGamepad.TouchInfo>();
		/// <summary>
		/// Ids of touches begun this frame, so a Began is claimed only by the first stage that has
		/// an object under it.
		/// </summary>
		private HashSet<ulong> frameTakenTouches = new HashSet<ulong>();
		private IntPtr processTouchProfilerEvent;

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void ProcessTouches (SWFComponent component)
		{
			// The touch events the device recorded are read once a frame. A new finger goes to the
			// interactive object under it, and that object gets its moves and its end (and a tap, for
			// a short touch that stayed in place). Without multitouch only the first finger counts.
			int frame = GameApplication.Instance.FrameCounter;
			// The first call in a frame drains the device into frameTouches; later calls in the
			// same frame, for other components, reuse that list because the device events have
			// already been cleared.
			if (frame != touchesFrame)
			{
				touchesFrame = frame;
				frameTouches.Clear();
				frameTakenTouches.Clear();
				for (int i = 0; i < touchGamePad.NumEvents; i++)
					frameTouches.Add(touchGamePad.GetEvent(i));
				touchGamePad.ClearEvents();
			}
			Stage stage = component.Stage;
			foreach (TouchGamepad.TouchInfo touchInfo in frameTouches)
			{
				// Other fingers are ignored only while a primary touch is active; with none
				// active, any new finger can become primary.
				if (!stage.MultiTouch && hasPrimaryTouch && touchInfo.Id != primaryTouchId)
					continue;
				Controller controller;
				if (touchInfo.Phase == TouchGamepad.TouchPhase.Began)
				{
					// A finger on nothing of this stage may be on another movie's; one that another
					// stage took this frame stays with it.
					InteractiveObject topMost = TopMost(stage, touchInfo.Position);
					// Add returns false when an earlier stage has already taken this Id in this
					// frame.
					if (topMost == null || !frameTakenTouches.Add(touchInfo.Id))
						continue;
					controller = new Controller();
					controller.primary = !hasPrimaryTouch;
					controller.start = touchInfo.Position;
					controller.last = touchInfo.Position;
					controller.startTime = touchInfo.Time;
					controller.topMost = topMost;
					// A repeated Began for an Id overwrites the old controller without sending an
					// end event.
					activeControllers[touchInfo.Id] = controller;
					if (controller.primary)
					{
						hasPrimaryTouch = true;
						primaryTouchId = touchInfo.Id;
					}
					SetFocus(controller.topMost);
					ProcessTouch(controller, touchInfo, TouchEventArgs.TouchType.TYPE_TOUCHBEGIN, component);
					continue;
				}
				// Events of touches that began on another stage are left for that stage's call.
				if (!activeControllers.TryGetValue(touchInfo.Id, out controller) || controller.topMost.Stage != stage)
					continue;
				float dx = touchInfo.Position.X - controller.start.X;
				float dy = touchInfo.Position.Y - controller.start.Y;
				// Example: a start of (10, 10) and a move to (13, 14) give 3 * 3 + 4 * 4 = 25,
				// above 16, so this touch can no longer tap; Stationary events update this
				// distance but dispatch nothing.
				controller.maxDistanceSq = System.Math.Max(controller.maxDistanceSq, dx * dx + dy * dy);
				if (touchInfo.Phase == TouchGamepad.TouchPhase.Moved)
				{
					ProcessTouch(controller, touchInfo, TouchEventArgs.TouchType.TYPE_TOUCHMOVE, component);
				}
				else if (touchInfo.Phase == TouchGamepad.TouchPhase.Ended || touchInfo.Phase == TouchGamepad.TouchPhase.Cancelled)
				{
					ProcessTouch(controller, touchInfo, TouchEventArgs.TouchType.TYPE_TOUCHEND, component);
					// A tap needs an Ended touch, not a Cancelled one, and is dispatched after the
					// end event; for example, 0.15 s * 1000 = 150 ms, which is at most 200,
					// together with a maxDistanceSq of 9, which is at most 16, qualifies.
					if (touchInfo.Phase == TouchGamepad.TouchPhase.Ended && controller.maxDistanceSq <= TAP_MAX_DISTANCE_SQ && (touchInfo.Time - controller.startTime) * 1000.0 <= TAP_DELAY)
						ProcessTouch(controller, touchInfo, TouchEventArgs.TouchType.TYPE_TOUCHTAP, component);
					activeControllers.Remove(touchInfo.Id);
					// Freeing the primary slot lets the next new finger become primary.
					if (controller.primary)
						hasPrimaryTouch = false;
				}
			}
		}

		/// <summary>
		/// Drops every touch in progress without sending end events to the objects, then raises
		/// ControllerReset.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void Reset ()
		{
			activeControllers.Clear();
			hasPrimaryTouch = false;
			if (controllerReset != null)
				controllerReset(this, EventArgs.Empty);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		private void ProcessTouch (Controller controller, TouchGamepad.TouchInfo touchInfo, TouchEventArgs.TouchType eventType, SWFComponent component)
		{
			InteractiveObject target = controller.topMost;
			if (target == null)
				return;
			TouchEventArgs touchEvent = new TouchEventArgs(eventType, touchInfo.Id, touchInfo.Position);
			// Movement is measured from the last dispatched event, not from start; because last is
			// updated here, the tap that follows an end reports zero movement.
			touchEvent.MovementX = touchInfo.Position.X - controller.last.X;
			touchEvent.MovementY = touchInfo.Position.Y - controller.last.Y;
			controller.last = touchInfo.Position;
			// A handler can call capture to redirect this touch: later moves and the end go to the
			// capturer, while begin and tap still go to topMost.
			touchEvent.capture = capturer => controller.capturer = capturer;
			touchEvent.TouchOver = controller.topMost;
			if (controller.capturer != null && (eventType == TouchEventArgs.TouchType.TYPE_TOUCHMOVE || eventType == TouchEventArgs.TouchType.TYPE_TOUCHEND))
			{
				// beganOn tells the capturer which object the touch began on.
				touchEvent.beganOn = target;
				target = controller.capturer;
			}
			// Set before dispatch, so handlers that read LastTouch see this event's position.
			LastTouch = touchInfo.Position;
			switch (eventType)
			{
				case TouchEventArgs.TouchType.TYPE_TOUCHBEGIN:
					target.DispatchBeginTouch(touchEvent);
					break;
				case TouchEventArgs.TouchType.TYPE_TOUCHMOVE:
					target.DispatchTouchMove(touchEvent);
					break;
				case TouchEventArgs.TouchType.TYPE_TOUCHEND:
					target.DispatchTouchEnd(touchEvent);
					break;
				case TouchEventArgs.TouchType.TYPE_TOUCHTAP:
					target.DispatchTouchTap(touchEvent);
					break;
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void ResetFocus ()
		{
			SetFocus(null);
		}

		/// <summary>
		/// Focus is switched before the events fire, so focus-out handlers already see the new
		/// Focus; setting the current object again does nothing.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		private void SetFocus (InteractiveObject next)
		{
			InteractiveObject previous = Focus;
			if (previous == next)
				return;
			Focus = next;
			if (previous != null)
				previous.DispatchFocusOut(new FocusEventArgs());
			if (next != null)
				next.DispatchFocusIn(new FocusEventArgs());
			if (focusChanged != null)
				focusChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// The front-most interactive object that takes touches and has the point on it; a
		/// container's children are in front of it, later children in front of earlier ones.
		/// </summary>
		private static InteractiveObject TopMost(DisplayObject displayObject, Vector2 point)
		{
			// Depth first: children are tried from the last index down, and a container is hit
			// itself only when none of its children is. For example, with children A at 0 and B at
			// 1 both under the point, B is returned.
			DisplayObjectContainer container = displayObject as DisplayObjectContainer;
			if (container != null)
			{
				for (int i = container.NumChildren - 1; i >= 0; i--)
				{
					InteractiveObject hit = TopMost(container.GetChildAt(i), point);
					if (hit != null)
						return hit;
				}
			}
			InteractiveObject interactive = displayObject as InteractiveObject;
			// Objects with MouseEnabled false are skipped, but their children have already been
			// searched.
			if (interactive != null && interactive.MouseEnabled && interactive.HitTestPoint(point.X, point.Y))
				return interactive;
			return null;
		}

		/// <summary>
		/// Each manager has its own controllers and frame cache; only the device is shared.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public TouchManager ()
		{
			activeControllers = new Dictionary<ulong, Controller>();
		}
	}
}
