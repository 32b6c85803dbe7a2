/*
 * Plain header values: a float version and a raw ushort format code.
 */
using System;

namespace Ixtarex.Util.MetaFileLite
{
    public struct MetaFileHeader
    {
        public float Version;
        public ushort Format;
    }
}
