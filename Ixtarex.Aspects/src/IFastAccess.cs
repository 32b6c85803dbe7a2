using System.Runtime.CompilerServices;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Members are addressed by an int token plus a level rather than by name or reflection.
    /// </summary>
    public interface IFastAccess
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetFastValue(int token, int level, object value);

        /// <summary>
        /// By default, the member that the type's __FastAccessMap names under the token, read as it is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        object GetFastValue(int token, int level) => FastAccess.GetFastValueFromMap(this, token);
    }
}
