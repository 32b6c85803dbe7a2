using System;
using System.Buffers.Binary;

namespace Ixtarex.Engine.IO
{
    /// <summary>
    /// Turns values read from or written to big-endian files into the machine's order and back
    /// (both ways it is the same byte swap, done only on a little-endian machine).
    /// </summary>
    public static class Endian
    {
        public static void BigEndianToNative(ref uint value)
        {
            if (BitConverter.IsLittleEndian)
                value = BinaryPrimitives.ReverseEndianness(value);
        }

        public static void BigEndianToNative(ref float value)
        {
            if (BitConverter.IsLittleEndian)
                value = BitConverter.Int32BitsToSingle(BinaryPrimitives.ReverseEndianness(BitConverter.SingleToInt32Bits(value)));
        }

        public static void NativeToBigEndian(ref uint value)
        {
            BigEndianToNative(ref value);
        }

        public static void NativeToBigEndian(ref float value)
        {
            BigEndianToNative(ref value);
        }
    }
}
