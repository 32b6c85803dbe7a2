namespace Ixtarex.Engine.UI.Flash.Display
{
    /// <summary>
    /// The input a touch event came from (TouchEventArgs is not partial, so the member stands
    /// beside it).
    /// </summary>
    public static class TouchEventArgsInputInfo
    {
        extension(TouchEventArgs touchEvent)
        {
            /// <summary>
            /// The input that made the event: the finger, as the device numbers it (its TouchId).
            /// </summary>
            public ulong InputInfo
            {
                get { return touchEvent.TouchId; }
            }
        }
    }
}
