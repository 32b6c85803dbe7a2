namespace Ixtarex.Engine
{
    /// <summary>
    /// How GameObject.SetName treats a name that a sibling already has.
    /// </summary>
    public enum RenameMode
    {
        /// <summary>
        /// The name is taken as given.
        /// </summary>
        Default,
        /// <summary>
        /// A " (n)" suffix is added while a sibling has the name.
        /// </summary>
        Unique,
    }
}
