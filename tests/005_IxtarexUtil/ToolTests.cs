using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtarex.Util;
using Ixtarex.Util.MetaFileLite;
using Xunit;

namespace Tests.Util
{
    public class ToolTests
    {
        [Fact]
        public void RiffChunksGetTheirSizesAndEvenPadding()
        {
            var stream = new MemoryStream();

            using (var writer = new RiffWriter(stream, leaveOpen: true))
            {
                writer.BeginChunk("RIFF");
                writer.WriteRiffId("WAVE");
                writer.BeginChunk("data");
                writer.Write(new byte[] { 1, 2, 3 });
            }

            var bytes = stream.ToArray();
            Assert.Equal(24, bytes.Length);
            Assert.Equal(16, BitConverter.ToInt32(bytes, 4));
            Assert.Equal("data", System.Text.Encoding.ASCII.GetString(bytes, 12, 4));
            Assert.Equal(3, BitConverter.ToInt32(bytes, 16));
            Assert.Equal(0, bytes[23]);
        }

        [Fact]
        public void NullStreamCountsWhatIsWritten()
        {
            var stream = new Ixtarex.Util.NullStream();
            var writer = new BinaryWriter(stream);

            writer.Write(1L);
            writer.Write((short)2);
            writer.Flush();

            Assert.Equal(10, stream.Length);
        }

        [Fact]
        public void RunProcessCollectsOutputAndExitCode()
        {
            var lines = new List<string>();
            var process = new RunProcess("/bin/sh", "-c \"echo one; echo two; exit 3\"");
            process.OutputDataReceived += (sender, e) => lines.Add(e.Item);

            var exitCode = process.Run();

            Assert.Equal(3, exitCode);
            Assert.Equal(new[] { "one", "two" }, lines);
            Assert.Equal("one" + Environment.NewLine + "two" + Environment.NewLine, process.Output);
        }

        [Fact]
        public void NaturalOrderComparesDigitRunsAsNumbers()
        {
            var names = new List<string> { "file10", "file9", null, "file9b", "a2", "file" };

            names.Sort(new NaturalComparer());

            Assert.Equal(new[] { null, "a2", "file", "file9", "file9b", "file10" }, names);
        }

        [Fact]
        public void RegulatorGivesFramesDueAndHoldsBackPastTheLimit()
        {
            var regulator = new FrameRegulator { FrameRate = 10, MaxFramesPerUpdate = 2, DeltaTime = 0.35f };

            Assert.Equal(2, regulator.Update());
            Assert.Equal(2, regulator.Update());
            Assert.Equal(2, regulator.Update());
            Assert.Equal(6, regulator.TotalFrames);

            regulator.DeltaTime = 0f;
            Assert.Equal(2, regulator.Update());
            Assert.Equal(2, regulator.Update());
            Assert.Equal(0, regulator.Update());
        }

        [Fact]
        public void ChangeValueFiresChangingThenChangedAndHonoursCancelAndAdjust()
        {
            var value = 1;
            var changed = new List<string>();
            ValueChangedEventHandler<int> onChanged = (sender, e) => changed.Add(e.OldValue + ">" + e.NewValue);

            ValueChanging.ChangeValue(ref value, 2, this, (sender, e) => e.AdjustedValue = e.NewValue * 10, onChanged);
            ValueChanging.ChangeValue(ref value, 5, this, (sender, e) => e.Cancel = true, onChanged);
            ValueChanging.ChangeValue(ref value, 20, this, null, onChanged);

            Assert.Equal(20, value);
            Assert.Equal(new[] { "1>20" }, changed);
        }

        [Fact]
        public void FontReaderListsTheMappedCharactersByPlatform()
        {
            var font = new byte[64];
            void U16(int at, int value) => BinaryPrimitives.WriteUInt16BigEndian(font.AsSpan(at), (ushort)value);
            void U32(int at, uint value) => BinaryPrimitives.WriteUInt32BigEndian(font.AsSpan(at), value);
            U32(0, 0x00010000); U16(4, 1);                                    // one table
            System.Text.Encoding.ASCII.GetBytes("cmap").CopyTo(font, 12); U32(20, 28);
            U16(30, 1); U16(32, 3); U16(34, 1); U32(36, 12);                 // Microsoft, subtable at 40
            U16(40, 4); U16(46, 4);                                           // format 4, two segments
            U16(54, 'Z'); U16(56, 0xFFFF); U16(60, 'A'); U16(62, 0xFFFF);    // 'A'..'Z', end marker

            var data = new FontMetaFileReader(new MemoryStream(font)).Read();

            Assert.IsType<TTFMetaFileData>(data);
            Assert.Equal((ushort)MetaFileFormats.TTF, data.Header.Format);
            Assert.Single(data.LookupTables[3]);
            Assert.True(data.IsCharInFont('M'));
            Assert.False(data.IsCharInFont('m'));
        }
    }
}
