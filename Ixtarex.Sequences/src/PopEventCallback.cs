/*
 * Callback that takes no arguments and returns nothing.
 */
namespace Ixtarex.Sequences
{
    public delegate void PopEventCallback();
}
