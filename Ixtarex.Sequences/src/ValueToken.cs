using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Represents an evaluation token that holds a value.
    /// </summary>
    public interface ValueToken : Token
    {
        /// <summary>
        /// Gets the value of this token.
        /// </summary>
        object Value { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }
}
