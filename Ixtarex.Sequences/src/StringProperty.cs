namespace Ixtarex.Sequences
{
    /// <summary>
    /// A text value of a block, as a constant block holds it.
    /// </summary>
    public class StringProperty : SequenceProperty<string>
    {
        public StringProperty()
            : base("Value")
        {
        }
    }
}
