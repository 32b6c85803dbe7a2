namespace Ixtarex.Engine
{
    /// <summary>
    /// A change of a component's membership that a group table hears (ComponentGroupTable.OnComponentEvent).
    /// </summary>
    public enum CollectionEventType
    {
        Adding,
        Removed,
    }
}
