/*
 * Declares a contract that turns any object value into a string.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.OnlinePlatform
{
    public interface ICustomPropertiesValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        string Convert(object value);
    }
}
