/*
 * Writes a run of values of many kinds into a BitStream, copies out its bytes and reads them back
 * in the same order. The test checks each value, the DateTime's kind, that the read position ends
 * at the stream's length, and that one more read is refused. Length and Position count bits, not
 * bytes.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class BitStreamTests
    {
        readonly EngineFixture fixture;

        public BitStreamTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ValuesWrittenAreReadBackBitExactFromTheBytesAndReadingPastTheEndIsRefused()
        {
            var context = new BitStream.BitStreamContext(fixture.World);
            var written = new BitStream(context);
            written.OpenStream();
            // -3 in 3 bits, and Length counts bits, so it reads 3 right after.
            written.Write(-3, 3);
            Assert.Equal(3, written.Length);
            written.WriteBool(true);
            written.Write(-2.5f);
            written.Write("arena");
            written.Write(PlayMode.Pause, typeof(PlayMode));
            written.Write(new List<int> { 1, 2, 3 }, typeof(List<int>));
            written.Write(new Dictionary<string, int> { { "a", 1 }, { "b", 2 } }, typeof(Dictionary<string, int>));
            written.Write(new Vector3(1, 2, 3), typeof(Vector3));
            written.Write(new KeyValuePair<string, int>("k", 4), typeof(KeyValuePair<string, int>));
            written.Write(new SynchronizationFriendlyList<int> { 7, 8 }, typeof(SynchronizationFriendlyList<int>));
            written.Write(typeof(Dictionary<string, Vector3>), typeof(Type));
            var local = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Local);
            // A Local-kind DateTime, whose Kind is checked after the round trip as well as its
            // value.
            written.Write(local, typeof(DateTime));
            written.Write(9u, 4);
            // 4 bits hold unsigned 0..15 and signed -8..7, so 9u and -5L both fit.
            written.Write(-5L, 4);

            var bytes = written.ToByteArray();
            var read = new BitStream(context, BitStream.AccessMode.Read);
            // The last count is the bits written minus the bits the byte array holds, which tells
            // the reader how much of the final byte is padding.
            read.OpenStream(bytes, bytes.Length, written.Length - bytes.Length * 8, BitStream.AccessMode.Read);

            Assert.Equal(-3, read.ReadInt(3));
            Assert.True(read.ReadBool());
            Assert.Equal(-2.5f, read.Read<float>());
            Assert.Equal("arena", read.Read<string>());
            Assert.Equal(PlayMode.Pause, read.Read<PlayMode>());
            Assert.Equal(new List<int> { 1, 2, 3 }, read.Read<List<int>>());
            Assert.Equal(new Dictionary<string, int> { { "a", 1 }, { "b", 2 } }, read.Read<Dictionary<string, int>>());
            Assert.Equal(new Vector3(1, 2, 3), read.Read<Vector3>());
            Assert.Equal(new KeyValuePair<string, int>("k", 4), read.Read<KeyValuePair<string, int>>());
            // The synchronized list is compared element by element with a plain array.
            Assert.Equal(new[] { 7, 8 }, read.Read<SynchronizationFriendlyList<int>>());
            Assert.Equal(typeof(Dictionary<string, Vector3>), read.Read<Type>());
            var readLocal = read.Read<DateTime>();
            Assert.Equal(local, readLocal);
            Assert.Equal(DateTimeKind.Local, readLocal.Kind);
            Assert.Equal(9u, read.ReadUInt(4));
            Assert.Equal(-5L, read.ReadLong(4));
            // Every written bit has been read, so one more read throws BitStreamException.
            Assert.Equal(read.Length, read.Position);
            Assert.Throws<BitStream.BitStreamException>(() => read.ReadBool());
        }
    }
}
