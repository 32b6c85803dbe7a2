namespace Ixtarex.Engine
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Reading side of BitStream: bits come back in the order and widths they were written.
    /// </summary>
    public partial class BitStream
    {
        /// <summary>
        /// The next bits at Position, least significant first, without moving Position. Reading past
        /// Length is refused.
        /// </summary>
        internal ulong PeekBits(ushort bits)
        {
            if (bits > sizeof(ulong) * bitsPerByte || Position + bits > Length)
                throw new BitStreamException($"Cannot read {bits} bits at {Position}: the stream holds {Length}.");

            ulong result = 0;
            for (int i = 0; i < bits; i++)
            {
                int bit = Position + i;
                result |= (ulong)((streamBuffer[bit / bitsPerByte] >> (bit % bitsPerByte)) & 1) << i;
            }
            return result;
        }

        /// <summary>
        /// Moves Position past bits already peeked.
        /// </summary>
        internal void SkipMSB(ushort bits)
        {
            if (Position + bits > Length)
                throw new BitStreamException($"Cannot skip {bits} bits at {Position}: the stream holds {Length}.");
            Position += bits;
        }

        /// <summary>
        /// An enum is written as its underlying integer, at the width of that integer by default.
        /// </summary>
        private partial class EnumSerializer : PrimitiveSerializer
        {
            public override void Write(BitStream stream, object value, int bits)
            {
                Type underlying = Enum.GetUnderlyingType(value.GetType());
                if (bits == undefinedBitSize)
                    bits = Marshal.SizeOf(underlying) * bitsPerByte;

                WritePrimitive(stream, BitConverter.GetBytes(Convert.ToInt64(value)), bits);
            }
        }
    }
}
