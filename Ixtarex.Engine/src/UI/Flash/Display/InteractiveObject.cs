using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Flash.Display
{
    /// <summary>
    /// Implémentation fonctionnelle de l'abstraction d'InteractiveObject.
    /// <para>
    /// Les InteractiveObject se comportent comme les DisplayObject et peuvent recevoir des messages liées aux événements des utilisateurs :
    /// Touch/Keyboard/Drag
    /// </para>
    /// </summary>
    public abstract class InteractiveObject : DisplayObject, IFastAccess
    {
        /// <summary>
        /// The object's place among the items of the list that shows it, which the list sets where
        /// it places the item and reads from the item that is touched.
        /// </summary>
        public int Index;

        /// <summary>
        /// Use touch events.
        /// </summary>
        public enum MultitouchMode
        {

            /// <summary>
            /// Inherit has the underlying value 0, so it is both the starting value of
            /// __multitouchMode and what default(MultitouchMode) yields.
            /// </summary>
            Inherit,
            Enabled,
            Disabled
        }
        /// <summary>
        /// It defines whether this <see cref="InteractiveObject"/> is multitouch compatible.
        /// </summary>
        public MultitouchMode Multitouch
        {
            set { __multitouchMode = value; }
        }

        /// <summary>
        /// It defines whether this <see cref="InteractiveObject"/> will receive any kind of touch/drag-symbol/joystick event.
        /// </summary>
        public bool MouseEnabled
        {
            get { return __mouseEnabled; }
            set { __mouseEnabled = value; }
        }

        /// <summary>
        /// Whether the object takes the touches (MouseEnabled).
        /// </summary>
        public bool IsTouchable
        {
            get { return MouseEnabled; }
            set { MouseEnabled = value; }
        }

        /// <summary>
        /// It defines the hit-rect area.
        /// </summary>
        public Rectangle HitRect
        {
            get { return __hitRect; }
            set { __hitRect = value; }
        }
        /// <summary>
        /// This field is a separate store from the HitShape property below. Assigning it does not
        /// change what HitShape returns, and HitShape never reads it. It is reachable from derived
        /// classes and from the rest of the assembly.
        /// </summary>
        protected internal Graphics hitShape;

        /// <summary>
        /// Returns a <see cref="Engine.UI.Flash.Display.Graphics"/> class for this <see cref="InteractiveObject"/>.
        /// </summary>
        /// <value>
        /// Returns the <see cref="Engine.UI.Flash.Display.Graphics"/> class associoated to this <see cref="InteractiveObject"/>.
        /// </value>
        public Graphics HitShape
        {
            // Get-only auto-property, so it can be assigned only in an InteractiveObject
            // constructor and keeps that value for the object's lifetime.
            get;
        }

        /// <summary>
        /// It defines whether the hit shape of this <see cref="InteractiveObject"/> is visible.
        /// </summary>
        public bool HitShapeVisible
        {
            set { }
        }

        /// <summary>
        /// It determines the mouse enabled state for this <see cref="InteractiveObject"/>.
        /// </summary>
        private bool __mouseEnabled = false;

        /// <summary>
        /// It determines the multitouch enabled state for this <see cref="InteractiveObject"/>.
        /// </summary>
        private MultitouchMode __multitouchMode = MultitouchMode.Inherit;

        /// <summary>
        /// It determines the hit rectangle area for this <see cref="InteractiveObject"/>.
        /// </summary>
        private Rectangle __hitRect = null;

        /// <summary>
        /// Constructs this <see cref="InteractiveObject"/> class.
        /// </summary>
        public InteractiveObject()
           : base()
        {
        }
        /// <summary>
        /// Dispose method
        /// </summary>
        public override void Dispose()
        {
        }

        /// <summary>
        /// Starts false, so a new InteractiveObject is not focusable until this field changes.
        /// Being private, only this class can change it.
        /// </summary>
        bool __isFocusable = false;

        /// <summary>
        /// Whether the object takes the focus.
        /// </summary>
        public bool Focusable { get { return __isFocusable; } set { __isFocusable = value; } }

        /// <summary>
        /// Whether the object holds the touches' focus now.
        /// </summary>
        public bool IsFocus { get { return FlashEngine.Instance.TouchManager.Focus == this; } }

        /// <summary>
        /// The display object that a touch over this object is over: the object itself.
        /// </summary>
        public DisplayObject Displayable { get { return this; } }


        /// <summary>
        /// Adds the listener to the touch event of that type (TouchBegin, TouchMove, TouchEnd,
        /// TouchCancel).
        /// </summary>
        public void AddEventListener(EventType type, TouchEventHandler listener)
        {
            switch (type)
            {
                case EventType.TOUCH_BEGIN:
                    TouchBegin += listener;
                    break;
                case EventType.TOUCH_MOVE:
                    TouchMove += listener;
                    break;
                case EventType.TOUCH_END:
                    TouchEnd += listener;
                    break;
                case EventType.TOUCH_CANCEL:
                    TouchCancel += listener;
                    break;
            }
        }

        /// <summary>
        /// Adds the listener to the touch event of that type; with useCapture, to its capture phase (the
        /// touches on the object's children too, before them), where the type has one.
        /// </summary>
        public void AddEventListener(EventType type, TouchEventHandler listener, bool useCapture)
        {
            if (!useCapture)
            {
                AddEventListener(type, listener);
                return;
            }
            switch (type)
            {
                case EventType.TOUCH_BEGIN:
                    CaptureTouchBegin += listener;
                    break;
                case EventType.TOUCH_MOVE:
                    CaptureTouchMove += listener;
                    break;
                case EventType.TOUCH_END:
                    CaptureTouchEnd += listener;
                    break;
                default:
                    AddEventListener(type, listener);
                    break;
            }
        }

        /// <summary>
        /// Takes the listener off the touch event of that type, or off its capture phase.
        /// </summary>
        public void RemoveEventListener(EventType type, TouchEventHandler listener, bool useCapture)
        {
            if (!useCapture)
            {
                RemoveEventListener(type, listener);
                return;
            }
            switch (type)
            {
                case EventType.TOUCH_BEGIN:
                    CaptureTouchBegin -= listener;
                    break;
                case EventType.TOUCH_MOVE:
                    CaptureTouchMove -= listener;
                    break;
                case EventType.TOUCH_END:
                    CaptureTouchEnd -= listener;
                    break;
                default:
                    RemoveEventListener(type, listener);
                    break;
            }
        }

        /// <summary>
        /// Takes the listener off the touch event of that type.
        /// </summary>
        public void RemoveEventListener(EventType type, TouchEventHandler listener)
        {
            switch (type)
            {
                case EventType.TOUCH_BEGIN:
                    TouchBegin -= listener;
                    break;
                case EventType.TOUCH_MOVE:
                    TouchMove -= listener;
                    break;
                case EventType.TOUCH_END:
                    TouchEnd -= listener;
                    break;
                case EventType.TOUCH_CANCEL:
                    TouchCancel -= listener;
                    break;
            }
        }

        /// <summary>
        /// This event is dispatched when a touch begin happend on the shape.
        /// </summary>
        public event TouchEventHandler TouchBegin;

        /// <summary>
        /// This event is dispatched when a touch begin happend on the shape.
        /// </summary>
        public event TouchEventHandler CaptureTouchBegin;

        /// <summary>
        /// This method dispatches the "TouchBegin" event in the Capture phase.
        /// </summary>
        public void DispatchBeginTouch(TouchEventArgs touchEvent)
        {
            DispatchTouch(touchEvent, (t, s, e) => (t as InteractiveObject)?.CaptureTouchBegin?.Invoke(s, (TouchEventArgs)e), (t, s, e) => (t as InteractiveObject)?.TouchBegin?.Invoke(s, (TouchEventArgs)e));
        }

        /// <summary>
        /// This event is dispatched when a touch end happend on the shape.
        /// </summary>
        public event TouchEventHandler TouchEnd;

        /// <summary>
        /// This event is dispatched when a touch end happend on the shape.
        /// </summary>
        public event TouchEventHandler CaptureTouchEnd;

        /// <summary>
        /// This method dispatches the "TouchEnd" event in the Capture phase.
        /// </summary>
        public void DispatchTouchEnd(TouchEventArgs touchEvent)
        {
            DispatchTouch(touchEvent, (t, s, e) => (t as InteractiveObject)?.CaptureTouchEnd?.Invoke(s, (TouchEventArgs)e), (t, s, e) => (t as InteractiveObject)?.TouchEnd?.Invoke(s, (TouchEventArgs)e));
        }

        /// <summary>
        /// This event is dispatched when a touch move happend on the shape.
        /// </summary>
        public event TouchEventHandler TouchMove;

        /// <summary>
        /// This event is dispatched when a touch move happend on the shape.
        /// </summary>
        public event TouchEventHandler CaptureTouchMove;

        /// <summary>
        /// This method dispatches the "TouchMove" event in the Capture phase.
        /// </summary>
        public void DispatchTouchMove(TouchEventArgs touchEvent)
        {
            DispatchTouch(touchEvent, (t, s, e) => (t as InteractiveObject)?.CaptureTouchMove?.Invoke(s, (TouchEventArgs)e), (t, s, e) => (t as InteractiveObject)?.TouchMove?.Invoke(s, (TouchEventArgs)e));
        }

        /// <summary>
        /// This event is dispatched when a touch tap happend on the shape.
        /// </summary>
        public event TouchEventHandler TouchTap;

        /// <summary>
        /// This event is dispatched when a touch tap happend on the shape.
        /// </summary>
        public event TouchEventHandler CaptureTouchTap;

        /// <summary>
        /// This method dispatches the "TouchTap" event in the Capture phase.
        /// </summary>
        public void DispatchTouchTap(TouchEventArgs touchEvent)
        {
            DispatchTouch(touchEvent, (t, s, e) => (t as InteractiveObject)?.CaptureTouchTap?.Invoke(s, (TouchEventArgs)e), (t, s, e) => (t as InteractiveObject)?.TouchTap?.Invoke(s, (TouchEventArgs)e));
        }

        /// <summary>
        /// This event is dispatched when a touch hold happend on the shape.
        /// </summary>
        public event TouchEventHandler TouchHold;

        /// <summary>
        /// This event is dispatched when a touch hold happend on the shape.
        /// </summary>
        public event TouchEventHandler CaptureTouchHold;

        /// <summary>
        /// This method dispatches the "TouchHold" event in the Capture phase.
        /// </summary>
        public void DispatchTouchHold(TouchEventArgs touchEvent)
        {
            DispatchTouch(touchEvent, (t, s, e) => (t as InteractiveObject)?.CaptureTouchHold?.Invoke(s, (TouchEventArgs)e), (t, s, e) => (t as InteractiveObject)?.TouchHold?.Invoke(s, (TouchEventArgs)e));
        }

        /// <summary>
        /// This event is dispatched when a touch over happend on the shape.
        /// </summary>
        public event TouchEventHandler TouchOver;

        /// <summary>
        /// This event is dispatched when a touch over happend on the shape.
        /// </summary>
        public event TouchEventHandler CaptureTouchOver;

        /// <summary>
        /// This method dispatches the "TouchOver" event in the Capture phase.
        /// </summary>
        public void DispatchTouchOver(TouchEventArgs touchEvent)
        {
            DispatchTouch(touchEvent, (t, s, e) => (t as InteractiveObject)?.CaptureTouchOver?.Invoke(s, (TouchEventArgs)e), (t, s, e) => (t as InteractiveObject)?.TouchOver?.Invoke(s, (TouchEventArgs)e));
        }

        /// <summary>
        /// This event is dispatched when a touch out happend on the shape.
        /// </summary>
        public event TouchEventHandler TouchOut;

        /// <summary>
        /// This event is dispatched when a touch out happend on the shape.
        /// </summary>
        public event TouchEventHandler CaptureTouchOut;

        /// <summary>
        /// This method dispatches the "TouchOut" event in the Capture phase.
        /// </summary>
        public void DispatchTouchOut(TouchEventArgs touchEvent)
        {
            DispatchTouch(touchEvent, (t, s, e) => (t as InteractiveObject)?.CaptureTouchOut?.Invoke(s, (TouchEventArgs)e), (t, s, e) => (t as InteractiveObject)?.TouchOut?.Invoke(s, (TouchEventArgs)e));
        }

        /// <summary>
        /// Drops every handler of this object's touch events.
        /// </summary>
        public void RemoveEventListeners()
        {
            TouchBegin = null;
            TouchEnd = null;
            TouchMove = null;
            TouchTap = null;
            TouchHold = null;
            TouchOver = null;
            TouchOut = null;
            if (touchCancel != null)
            {
                touchCancel = null;
                FlashEngine.Instance.TouchManager.ControllerReset -= TouchManagerResetHandler;
            }
        }

        /// <summary>
        /// This event is dispatched when the object's touches are cancelled: the touch manager
        /// resets (every touch dropped) with no release over the object.
        /// </summary>
        public event TouchEventHandler TouchCancel
        {
            add
            {
                if (touchCancel == null)
                    FlashEngine.Instance.TouchManager.ControllerReset += TouchManagerResetHandler;
                touchCancel += value;
            }
            remove
            {
                touchCancel -= value;
                if (touchCancel == null)
                    FlashEngine.Instance.TouchManager.ControllerReset -= TouchManagerResetHandler;
            }
        }

        private TouchEventHandler touchCancel;

        /// <summary>
        /// Cancels the object's touch: its TouchCancel handlers get the event.
        /// </summary>
        public void DispatchTouchCancel(TouchEventArgs touchEvent)
        {
            touchCancel?.Invoke(this, touchEvent);
        }

        /// <summary>
        /// A reset of the touch manager cancels the touch, where the last one was.
        /// </summary>
        private void TouchManagerResetHandler(object sender, System.EventArgs e)
        {
            touchCancel?.Invoke(this, new TouchEventArgs(TouchEventArgs.TouchType.TYPE_TOUCHCANCEL, 0, TouchManager.LastTouch));
        }

        /// <summary>
        /// This event is dispatched when a touch has to focus on the shape.
        /// </summary>
        public event FocusEventHandler FocusIn;

        /// <summary>
        /// This method dispatches the "FocusIn" event.
        /// </summary>
        public void DispatchFocusIn(FocusEventArgs focusEvent)
        {
            FocusIn?.Invoke(this, focusEvent);
        }

        /// <summary>
        /// This event is dispatched when a touch has to focus out the shape.
        /// </summary>
        public event FocusEventHandler FocusOut;

        /// <summary>
        /// This method dispatches the "FocusOut" event.
        /// </summary>
        public void DispatchFocusOut(FocusEventArgs focusEvent)
        {
            FocusOut?.Invoke(this, focusEvent);
        }

        /// <summary>
        /// Capture runs on the ancestors below the stage, outermost first; then the target's own
        /// handlers; then, for a bubbling event, each parent's up to the stage. A handler that
        /// stops the event ends it.
        /// </summary>
        private void DispatchTouch(TouchEventArgs touchEvent, FunctionDelegate capture, FunctionDelegate handler)
        {
            // An event sent to the object that captured the touch keeps the object it began on as
            // its target.
            touchEvent.Target = touchEvent.beganOn ?? this;
            touchEvent.beganOn = null;
            touchEvent.Phase = EventPhase.Capturing;
            DispatchCaptureEvent(capture, null, this, touchEvent);
            touchEvent.Phase = EventPhase.AtTarget;
            DispatchEvent(handler, this, touchEvent);
            if (touchEvent.Bubbles)
            {
                touchEvent.Phase = EventPhase.Bubbling;
                for (DisplayObject parent = Parent; parent != null; parent = parent.Parent)
                {
                    parent.DispatchEvent(handler, this, touchEvent);
                }
            }
        }
        /// <summary>
        /// Performs the display.
        /// </summary>
        /// <param name="displayParams">Display parameters.</param>
        internal override void DoDisplay(DisplayParams displayParams)
        {
        }

        /// <summary>
        /// Performs the hit shape.
        /// </summary>
        /// <param name="displayParams">Display parameters.</param>
        internal override void DoHitShape(DisplayParams displayParams) { }

        /// <summary>
        /// Explicit interface implementation, callable only through an IFastAccess reference and
        /// not part of InteractiveObject's public members. A derived type that lists IFastAccess
        /// again in its own base list gets its own mapping instead of this one.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        /// <summary>
        /// No member of a display object is read by token.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            return null;
        }
    }
}
