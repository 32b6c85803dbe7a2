/*
 * Host interface the sequences query: it lists instance names for a given type name and gives a
 * path string.
 */
using System.Collections.Generic;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    public interface IGame
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerable<string> GetInstancesList(string type);

        [MethodImpl(MethodImplOptions.NoInlining)]
        string GetDataPath();
    }
}
