using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Runtime.CompilerServices;

/* The RIFF file format is a widely used container format for multimedia files,
 * most notably AVI, WAV and ANI. The format uses chunks to store data.
 * A chunk consists of a FOURCC chunk ID, a 4-byte unsigned little-endian
 * integer chunk size, and the chunk data. The leading chunk ID is normally
 * "RIFF", indicating that the file format.
*/

namespace Ixtarex.Util
{
    public class RiffWriter : BinaryWriter
    {
        private byte[] idArray;
        /// <summary>
        /// LIFO order, so nested chunks close innermost first.
        /// </summary>
        Stack<ChunkInfo> chunkStack;
        BinaryWriter currentWriter;

        /// <summary>
        /// Writes chunks to stream, which must be seekable so each chunk's size can be patched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RiffWriter(Stream stream, bool leaveOpen = false)
            : base(stream, Encoding.ASCII, leaveOpen)
        {
            chunkStack = new Stack<ChunkInfo>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BeginChunk(string id)
        {
            // Records where the chunk header starts so EndChunk can patch its size.
            chunkStack.Push(new ChunkInfo
            {
                Offset = BaseStream.Position,
            });

            WriteRiffId(id);
            // Size placeholder; Write(0) emits a 4-byte int.
            Write(0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EndChunk()
        {
            var offset = chunkStack.Pop().Offset;
            var position = BaseStream.Position;

            BaseStream.Seek(offset + 4, SeekOrigin.Begin);
            // The size excludes the 8-byte header: a chunk begun at 12 and ended at 30 gets size
            // 10.
            Write((int)(position - 8 - offset));
            BaseStream.Seek(position, SeekOrigin.Begin);
            // Chunks are padded to even length. The pad byte is written after the size is patched,
            // so it is not counted.
            if ((position & 0x1) == 1)
                Write((byte)0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void EndAllChunks()
        {
            // Close and Dispose both finish open chunks so every size is patched before the stream
            // closes.
            while (chunkStack.Count > 0)
                EndChunk();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Close()
        {
            EndAllChunks();

            base.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            EndAllChunks();

            base.Dispose(disposing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteRiffId(string id)
        {
            // Characters outside ASCII are encoded as '?' by Encoding.ASCII.
            if (id.Length != 4)
                throw new IOException("ID must be exactly four characters");

            Write(Encoding.ASCII.GetBytes(id));
        }

        /// <summary>
        /// The four characters of id as the little-endian number a chunk header holds.
        /// </summary>
        public static uint ToFourCC(string id)
        {
            if (id.Length != 4)
                throw new IOException("ID must be exactly four characters");
            return (uint)(id[0] | id[1] << 8 | id[2] << 16 | id[3] << 24);
        }

        /// <summary>
        /// Opens a list chunk (RIFF, LIST): its form type follows, then its sub-chunks.
        /// </summary>
        public void StartList(uint fourCC)
        {
            StartChunk(fourCC);
        }

        /// <summary>
        /// Opens a chunk; End closes the innermost one and patches its size.
        /// </summary>
        public void StartChunk(uint fourCC)
        {
            chunkStack.Push(new ChunkInfo
            {
                Offset = BaseStream.Position,
            });

            Write(fourCC);
            Write(0);
        }

        public void End()
        {
            EndChunk();
        }

        /// <summary>
        /// Closes every chunk still open.
        /// </summary>
        public void Complete()
        {
            EndAllChunks();
        }

        public void PutString(string value, int index, int count, Encoding encoding)
        {
            Write(encoding.GetBytes(value.Substring(index, count)));
        }

        public void PutInt16(short value)
        {
            Write(value);
        }

        public void PutInt32(int value)
        {
            Write(value);
        }

        public void PutBytes(byte[] data)
        {
            Write(data);
        }

        public void PutBytes(byte[] data, int index, int count)
        {
            Write(data, index, count);
        }

        struct ChunkInfo
        {
            public long Offset;
        }
    }
}
