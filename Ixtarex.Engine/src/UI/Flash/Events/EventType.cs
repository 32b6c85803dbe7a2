namespace Ixtarex.Engine.UI.Flash.Events
{
    /// <summary>
    /// The events a listener is added for with AddEventListener: the object joins or leaves a
    /// stage, a frame begins, a touch begins, moves or ends on the object, or is cancelled (the
    /// touch manager's reset drops every touch).
    /// </summary>
    public enum EventType
    {
        ADDED_TO_STAGE,
        REMOVED_FROM_STAGE,
        ENTER_FRAME,
        TOUCH_BEGIN,
        TOUCH_MOVE,
        TOUCH_END,
        TOUCH_CANCEL,
    }
}
