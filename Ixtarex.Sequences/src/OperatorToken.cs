/*
 * An operator in an expression: Eval combines two value tokens into one, Type gives its category
 * and Priority its rank among operators.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    public interface OperatorToken : Token
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        ValueToken Eval(ValueToken left, ValueToken right);

        OperatorType Type { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        int Priority { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }
}
