/*
 * Writes a WAV stream through RiffWriter: a RIFF list tagged WAVE, a fmt chunk from WriteHeader,
 * then data chunks. There are two ways to write samples. WriteSampleData writes a complete data
 * chunk on each call, while Start, Add and Finish open one data chunk, append to it and then close
 * it. Dispose completes and releases the RiffWriter, and after that every write method returns
 * without effect.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public class WavWriter : System.IDisposable
    {
        public enum AudioFormat : int
        {
            PCM = 0x01,
            Float = 0x03
        }

        /// <summary>
        /// Dispose sets this to null, and the write methods check it to detect a closed writer.
        /// </summary>
        private RiffWriter writer;
        /// <summary>
        /// Makes WriteHeader one-shot: later calls write nothing, whatever their arguments.
        /// </summary>
        private bool headerWritten;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WavWriter(Stream stream, bool leaveOpen = false)
        {
            writer = new RiffWriter(stream, leaveOpen);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // A second Dispose or Close finds writer null and does nothing.
            if (writer != null)
            {
                writer.Complete();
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

            if (headerWritten)
                return;
            headerWritten = true;

            writer.StartList(RiffWriter.ToFourCC("RIFF"));
            writer.PutString("WAVE", 0, 4, Encoding.ASCII);
            
            writer.StartChunk(RiffWriter.ToFourCC("fmt "));

            writer.PutInt16((short)format);
            writer.PutInt16((short)channelCount);
            writer.PutInt32(sampleRate);
            // Byte rate and block align are derived from the other fields. With 2 channels, 16
            // bits and 44100 Hz, the byte rate is 44100 * 2 * 16 / 8 = 176400 bytes per second and
            // the block align is 2 * 16 / 8 = 4 bytes per sample frame.
            writer.PutInt32(sampleRate * channelCount * sampleBitCount / 8);
            writer.PutInt16((short)(channelCount * sampleBitCount / 8));
            writer.PutInt16((short)sampleBitCount);
            
            writer.End();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteSampleData(byte[] sampleData)
        {
            if (writer == null)
                return;

            // Writes no header, so WriteHeader must come first. Each call produces a separate data
            // chunk.
            writer.StartChunk(RiffWriter.ToFourCC("data"));
            writer.PutBytes(sampleData);
            writer.End();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteSampleData(byte[] sampleData, int startIndex, int size)
        {
            if (writer == null)
                return;

            writer.StartChunk(RiffWriter.ToFourCC("data"));
            writer.PutBytes(sampleData, startIndex, size);
            writer.End();
        }

        /// <summary>
        /// The capture format as native code writes it: channels at 0, sample rate at 4, bits per
        /// sample at 6.
        /// </summary>
        public byte[] AllBuffers { get; } = new byte[16];

        /// <summary>
        /// Writes the header from AllBuffers (once) and opens a data chunk for Add; gives the format
        /// written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AudioFormat Start()
        {
            // The arguments follow WriteHeader's order: channels from offset 0, bits per sample
            // from 6 and sample rate from 4. The format is always PCM. Because the header is
            // one-shot, a second Start only opens another data chunk.
            WriteHeader(AudioFormat.PCM, System.BitConverter.ToUInt16(AllBuffers, 0), System.BitConverter.ToUInt16(AllBuffers, 6), System.BitConverter.ToInt32(AllBuffers, 4));
            if (writer != null)
                writer.StartChunk(RiffWriter.ToFourCC("data"));
            return AudioFormat.PCM;
        }

        /// <summary>
        /// Adds samples to the data chunk Start opened.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(byte[] sampleData, int startIndex, int size)
        {
            if (writer != null)
                writer.PutBytes(sampleData, startIndex, size);
        }

        /// <summary>
        /// Closes the data chunk Start opened.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Finish(AudioFormat format)
        {
            if (writer != null)
                writer.End();
        }

        /// <summary>
        /// Throws NullReferenceException after Dispose, because writer is then null.
        /// </summary>
        public Stream BaseStream { [MethodImpl(MethodImplOptions.NoInlining)] get { return writer.BaseStream; } }
    }
}
