/*
 * An abstract Block subtype that adds no members of its own.
 */
namespace Ixtarex.Sequences
{
    public abstract class InfoBlock : Block
    {
    }
}
