/*
 * Unit tests for the utility types: each test drives one type through its public members and
 * checks the bytes, counts, order or events it produces. RIFF chunk sizes, process output, natural
 * sorting, frame pacing and guarded value changes are each traced through worked numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtarex.Util;
using Xunit;

namespace Tests.Util
{
    public class ToolTests
    {
        [Fact]
        public void RiffChunksGetTheirSizesAndEvenPadding()
        {
            var stream = new MemoryStream();

            // Disposing the writer closes the chunks still open, so the sizes and padding are only
            // final after this block.
            using (var writer = new RiffWriter(stream, leaveOpen: true))
            {
                writer.BeginChunk("RIFF");
                writer.WriteRiffId("WAVE");
                writer.BeginChunk("data");
                writer.Write(new byte[] { 1, 2, 3 });
            }

            var bytes = stream.ToArray();
            // Expected bytes: RIFF header 8, "WAVE" 4, data header 8, 3 payload bytes and 1 pad
            // byte, making 24.
            Assert.Equal(24, bytes.Length);
            // The RIFF size is 16 ("WAVE", data header, 3 bytes and the pad), so a parent counts
            // its child's padding.
            Assert.Equal(16, BitConverter.ToInt32(bytes, 4));
            Assert.Equal("data", System.Text.Encoding.ASCII.GetString(bytes, 12, 4));
            // The data chunk's own size is 3, which excludes its pad byte.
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

            // A long is 8 bytes and a short is 2, so the stream counts 10.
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

            // A null sorts first. "file" comes before "file9" as a shorter prefix, and "file9b"
            // comes before "file10" because 9 < 10 as numbers.
            Assert.Equal(new[] { null, "a2", "file", "file9", "file9b", "file10" }, names);
        }

        [Fact]
        public void RegulatorGivesFramesDueAndHoldsBackPastTheLimit()
        {
            var regulator = new FrameRegulator { FrameRate = 10, MaxFramesPerUpdate = 2, DeltaTime = 0.35f };

            // At 10 fps each 0.35 s step makes 3.5 frames due. The cap of 2 holds back 1.5 per
            // update, leaving a backlog of 4.5 after three updates.
            Assert.Equal(2, regulator.Update());
            Assert.Equal(2, regulator.Update());
            Assert.Equal(2, regulator.Update());
            Assert.Equal(6, regulator.TotalFrames);

            regulator.DeltaTime = 0f;
            // With no new time the backlog of 4.5 pays out as 2, then 2; the 0.5 left is less than
            // a frame.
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
            // The cancelled change fires nothing, and setting 20 over 20 fires no Changed either.
            Assert.Equal(new[] { "1>20" }, changed);
        }
    }
}
