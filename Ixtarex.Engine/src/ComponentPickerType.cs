namespace Ixtarex.Engine
{
    /// <summary>
    /// Which components of a subtree a walk takes (GameObject.ForEachSubComponent).
    /// </summary>
    public enum ComponentPickerType
    {
        /// <summary>
        /// Every component, whatever its state.
        /// </summary>
        All,
    }
}
