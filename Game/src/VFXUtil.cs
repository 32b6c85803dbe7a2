/*
 * Declares an empty class with no members.
 */
namespace Game
{
    class VFXUtil
    {
    }
}
