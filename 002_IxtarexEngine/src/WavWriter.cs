using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

using Ixtarex.Util;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Writes a WAV file as RIFF chunks: the header goes in a fmt chunk and the samples in data
    /// chunks.
    /// </summary>
    public class WavWriter : System.IDisposable
    {
        public enum AudioFormat : int
        {
            PCM = 0x01,
            Float = 0x03
        }

        private RiffWriter writer;
        private bool headerWritten;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WavWriter(Stream stream, bool leaveOpen = false)
        {
            writer = new RiffWriter(stream, leaveOpen);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Dispose closes the chunks still open. A second call finds writer null and does
            // nothing.
            if (writer != null)
            {
                writer.Dispose();
                writer = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Close()
        {
            Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteHeader(AudioFormat format = AudioFormat.PCM, int channelCount = 2, int sampleBitCount = 16, int sampleRate = 44100)
        {
            if (writer == null)
                return;

            // Only the first call writes anything. Later calls are ignored, even with different
            // arguments.
            if (headerWritten)
                return;
            headerWritten = true;

            writer.BeginChunk("RIFF");
            writer.WriteRiffId("WAVE");
            
            writer.BeginChunk("fmt ");

            writer.Write((short)format);
            writer.Write((short)channelCount);
            writer.Write(sampleRate);
            // Byte rate. 44100 Hz, 2 channels and 16 bits give 44100*2*16/8 = 176400 bytes per
            // second. The math is integer, so the product must fit in an int.
            writer.Write(sampleRate * channelCount * sampleBitCount / 8);
            // Block align is the number of bytes in one sample frame. 2 channels of 16 bits give
            // 4.
            writer.Write((short)(channelCount * sampleBitCount / 8));
            writer.Write((short)sampleBitCount);
            
            writer.EndChunk();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteSampleData(byte[] sampleData)
        {
            if (writer == null)
                return;

            // Each call opens its own data chunk and writes no header. Call WriteHeader first so
            // the fmt chunk comes before the data.
            writer.BeginChunk("data");
            writer.Write(sampleData);
            writer.EndChunk();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteSampleData(byte[] sampleData, int startIndex, int size)
        {
            if (writer == null)
                return;

            writer.BeginChunk("data");
            writer.Write(sampleData, startIndex, size);
            writer.EndChunk();
        }

        public Stream BaseStream { [MethodImpl(MethodImplOptions.NoInlining)] get { return writer.BaseStream; } }
    }
}
