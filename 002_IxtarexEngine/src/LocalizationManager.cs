using Ixtarex.Util;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The formatter reaches device language, culture and font import through its Platform member.
    /// </summary>
    internal class LocalizationManager
    {
    }
}
