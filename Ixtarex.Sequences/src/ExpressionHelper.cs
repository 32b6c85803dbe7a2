/*
 * An empty public class with no members, state or behaviour.
 */
namespace Ixtarex.Sequences
{
    public class ExpressionHelper
    {
    }
}
