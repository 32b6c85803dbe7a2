/*
 * Declares a read-only font description: a header, lists of character ranges grouped under ushort
 * keys, and a check for whether a single character is present.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util.MetaFileLite
{
    public interface IFontMetaFile
    {
        MetaFileHeader Header
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        Dictionary<ushort, List<CharRange>> LookupTables
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsCharInFont(char code);
    }
}
