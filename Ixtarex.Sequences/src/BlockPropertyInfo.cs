namespace Ixtarex.Sequences
{
    /// <summary>
    /// Represents a single block's property.
    /// </summary>
    public struct BlockPropertyInfo
    {
        /// <summary>
        /// The name of the property.
        /// </summary>
        public string Name;

        /// <summary>
        /// The value of the property.
        /// </summary>
        public object Value;

        /// <summary>
        /// True indicates that the property's value is not read only, so it can change during the execution of the sequence.
        /// </summary>
        public bool Scripted;
    }
}
