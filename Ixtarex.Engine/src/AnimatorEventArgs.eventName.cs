namespace Ixtarex.Engine
{
    /// <summary>
    /// The event's name under the name the sound handlers read it by (AnimatorEventArgs is not
    /// partial, so the member stands beside it).
    /// </summary>
    public static class AnimatorEventArgsEventName
    {
        extension(AnimatorEventArgs animatorEvent)
        {
            /// <summary>
            /// The name of the event (its Name).
            /// </summary>
            public string eventName
            {
                get { return animatorEvent.Name; }
            }
        }
    }
}
