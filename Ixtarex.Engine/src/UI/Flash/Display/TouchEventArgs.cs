using Ixtarex.Engine.UI.Flash.Events;

namespace Ixtarex.Engine.UI.Flash.Display
{
    public delegate void TouchEventHandler(object sender, TouchEventArgs e);

    /// <summary>
    /// A touch of one finger on the stage, dispatched to the interactive object under it. It
    /// bubbles: after the target, each parent up to the stage gets it, unless a handler stops it.
    /// </summary>
    public class TouchEventArgs : Event
    {
        public enum TouchType
        {
            TYPE_TOUCHBEGIN,
            TYPE_TOUCHMOVE,
            TYPE_TOUCHEND,
            TYPE_TOUCHTAP,
            TYPE_TOUCHHOLD,
            TYPE_TOUCHOVER,
            TYPE_TOUCHOUT,
            TYPE_TOUCHCANCEL,
        }

        public new TouchType Type { get; }

        /// <summary>
        /// The finger, as the device numbers it; it stays the same from begin to end.
        /// </summary>
        public ulong TouchId { get; }

        /// <summary>
        /// The interactive object the finger is over, as the touch manager found it where the touch
        /// began (an object that takes the touch over may set itself).
        /// </summary>
        public InteractiveObject TouchOver { get; set; }

        /// <summary>
        /// Where the finger is, in stage pixels (a handler may move it for the handlers after it).
        /// </summary>
        public Vector2 LocationInStage { get; set; }

        /// <summary>
        /// How far the finger moved since the touch's last event, in stage pixels.
        /// </summary>
        public float MovementX { get; internal set; }

        public float MovementY { get; internal set; }

        /// <summary>
        /// Where the finger is, in the space of the object the event is at (its current target);
        /// the stage location when it is at no display object.
        /// </summary>
        public float LocalX { get { DisplayObject at = CurrentTarget as DisplayObject; return at != null ? at.GlobalToLocal(LocationInStage).X : LocationInStage.X; } }

        public float LocalY { get { DisplayObject at = CurrentTarget as DisplayObject; return at != null ? at.GlobalToLocal(LocationInStage).Y : LocationInStage.Y; } }

        /// <summary>
        /// When the touch was made, in milliseconds of the program's clock (Environment.TickCount).
        /// </summary>
        private readonly int timestamp = System.Environment.TickCount;

        public int GetTimestamp()
        {
            return timestamp;
        }

        /// <summary>
        /// Captures the touch: its later moves and its end go to the object handling this event
        /// (and up from it), no longer to the objects between it and the one the touch began on,
        /// which stays their target. Release gives them back to that object.
        /// </summary>
        public void Capture()
        {
            capture?.Invoke(CurrentTarget as InteractiveObject);
        }

        public void Release()
        {
            capture?.Invoke(null);
        }

        /// <summary>
        /// The object handling this event keeps the touch (a drag it has taken up): the event goes
        /// no further up, and the touch's later moves and end come to this object.
        /// </summary>
        public void Defer()
        {
            StopPropagation();
            Capture();
        }

        /// <summary>
        /// Set by the touch manager: who gets the touch's later events (null: where it began).
        /// </summary>
        internal System.Action<InteractiveObject> capture;

        /// <summary>
        /// The object the touch began on, for an event sent to the object that captured it.
        /// </summary>
        internal InteractiveObject beganOn;

        public TouchEventArgs(TouchType type, ulong touchId, Vector2 locationInStage)
            : base(true, true)
        {
            Type = type;
            TouchId = touchId;
            LocationInStage = locationInStage;
        }

        /// <summary>
        /// What a touch did to an object other than the one it is over (a list's item it selects).
        /// </summary>
        public TouchEventType TouchEventType { get; }

        public DisplayObject RelatedObject { get; }

        /// <summary>
        /// A touch that did something to another object (relatedObject), not one the touch manager
        /// dispatches: touchOver is the object the finger is over, null when no finger is.
        /// </summary>
        public TouchEventArgs(Stage stage, TouchEventType type, InteractiveObject touchOver, DisplayObject relatedObject)
        {
            TouchEventType = type;
            TouchOver = touchOver;
            RelatedObject = relatedObject;
        }
    }

    /// <summary>
    /// What a touch did to another object than the one it is over.
    /// </summary>
    public enum TouchEventType
    {
        Select,
    }

    public delegate void FocusEventHandler(object sender, FocusEventArgs e);

    /// <summary>
    /// An interactive object gains or loses the focus of the touches.
    /// </summary>
    public class FocusEventArgs : Event
    {
        public FocusEventType FocusType { get; }

        /// <summary>
        /// The object that gains or loses the focus (an item of a list).
        /// </summary>
        public DisplayObject RelatedObject { get; }

        public FocusEventArgs()
        {
        }

        /// <summary>
        /// A value the focus carries (NaN: none), and the input that moved it.
        /// </summary>
        public FocusEventArgs(Stage stage, FocusEventType type, DisplayObject relatedObject, float value, object inputInfo = null)
        {
            FocusType = type;
            RelatedObject = relatedObject;
        }
    }

    public enum FocusEventType
    {
        Focus,
    }
}
