namespace Ixtarex.Sequences
{
    /// <summary>
    /// Marks a block that ends the branch a fiber walks: a fiber reaching one stops there.
    /// </summary>
    public interface EndBlock
    {
    }
}
