/*
 * Opens a readable stream for a path; SequenceLoader.LoadSequence reads through it and disposes
 * the stream.
 */
using Ixtarex.Util;
using System.IO;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    public interface ISequenceFileManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        Stream GetFileStreamRead(string path);
    }
}
