/*
 * An internal class whose only member is an empty parameterless constructor.
 */
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.Graphics
{
    internal class States
    {
        public States()
        {
        }
    }
}
