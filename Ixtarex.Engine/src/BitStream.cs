namespace Ixtarex.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Diagnostics;
    using System.Linq;
    using Ixtarex.Logs;
    using Ixtarex.Util;
    using System.Collections;
    using System.Runtime.CompilerServices;
    

    /// <summary> Represents a buffer for serializing and deserializing data efficiently. </summary>
    public partial class BitStream
    {
        /// <summary>
        /// Backing bytes: bit n of the stream lives in byte n / 8 at bit n % 8, as WriteBits and
        /// CopyBits place it. It starts null for streams built without a buffer; WriteBits and
        /// WritePaddedByteArray grow it through ArrayResize, which accepts null.
        /// </summary>
        private byte[] streamBuffer;
        /// <summary>
        /// Serializer tables and World, possibly shared with other streams. It stays null for the
        /// parameterless, copy and buffer-only constructors. WriteObject and ResolveSerializer read
        /// it without a null check, so any value that reaches them needs a stream built with a
        /// context.
        /// </summary>
        private BitStreamContext context;
        /// <summary>
        /// Both properties read through to the context, so they need one.
        /// </summary>
        public Dictionary<Type, Serializer> CustomSerializers => context.CustomSerializers;
        public Dictionary<Type, Serializer> ResolvedSerializersCache => context.ResolvedSerializersCache;
        /// <summary>
        /// Copied into the serializers' scratch streams and into streams made with the copy
        /// constructor. AddBitsSent counts it together with the context's own flag.
        /// </summary>
        private bool enableForceAlign;
        public bool EnableForceAlign { get => enableForceAlign; private set => enableForceAlign = value; }
        /// <summary>
        /// Read cursor in bits, counted from the start of streamBuffer rather than from a segment's
        /// offset, so a stream opened on a segment at byte offset 2 starts reading at 16.
        /// </summary>
        private int position;
        public int Position { get => position; private set => position = value; }
        /// <summary>
        /// Bits written so far, also counted from the start of streamBuffer; every append lands at
        /// this offset and raises it. OpenStream on existing data sets it to the data's end, so
        /// that stream appends after the data.
        /// </summary>
        private int length;
        public int Length { get => length; private set => length = value; }
        private const int bitsPerByte = 8;
        /// <summary>
        /// Width argument meaning "the type's own width".
        /// </summary>
        public const int undefinedBitSize = -1;

        private AccessMode mode;
        public AccessMode Mode { get => mode; private set => mode = value; }

        private bool enableProfiling;
        public bool EnableProfiling { set => enableProfiling = value; }

        /// <summary>
        /// Extra bits AlignWrite adds after rounding Length up to a byte boundary.
        /// </summary>
        private int aligningBitsCount;
        /// <summary>
        /// Scratch shared by ReadBits and PeekBits. Each call clears and refills the same array, so
        /// a result must be used before the next read or peek.
        /// </summary>
        private WorkBuffer workBuffer = new WorkBuffer();

        /// <summary>
        /// Mode is a flag set, so Read | Write makes both of these true.
        /// </summary>
        public bool IsWriting => (Mode & AccessMode.Write) != 0;
        public bool IsReading => (Mode & AccessMode.Read) != 0;
        public bool IsEmpty => Length == 0;
        /// <summary>
        /// In bytes; 0 while streamBuffer is null.
        /// </summary>
        public int Capacity => streamBuffer?.Length ?? 0;

        /// <summary>
        /// One instance per primitive type, shared by every BitStream; all the Write* methods below
        /// go through these.
        /// </summary>
        private static BoolSerializer BoolsSerializer = new BoolSerializer();
        private static CharSerializer CharsSerializer = new CharSerializer();
        private static ByteSerializer BytesSerializer = new ByteSerializer();
        private static UShortSerializer UShortsSerializer = new UShortSerializer();
        private static UIntSerializer UIntsSerializer = new UIntSerializer();
        private static ULongSerializer ULongsSerializer = new ULongSerializer();
        private static ShortSerializer ShortsSerializer = new ShortSerializer();
        private static IntSerializer IntsSerializer = new IntSerializer();
        private static LongSerializer LongsSerializer = new LongSerializer();
        private static FloatSerializer FloatsSerializer = new FloatSerializer();
        private static DoubleSerializer DoublesSerializer = new DoubleSerializer();
        private static EnumSerializer EnumsSerializer = new EnumSerializer();
        /// <summary>
        /// Maps eleven primitive types to the shared instances above. Enums have no entry, because
        /// EnumsSerializer handles every enum type.
        /// </summary>
        private static Dictionary<Type, Serializer> TypeSerializers = new Dictionary<Type, Serializer>() {
                    { typeof(bool),   BoolsSerializer },
                    { typeof(char),   CharsSerializer },
                    { typeof(byte),   BytesSerializer },
                    { typeof(ushort), UShortsSerializer },
                    { typeof(uint),   UIntsSerializer },
                    { typeof(ulong),  ULongsSerializer },
                    { typeof(short),  ShortsSerializer },
                    { typeof(int),    IntsSerializer },
                    { typeof(long),   LongsSerializer },
                    { typeof(float),  FloatsSerializer },
                    { typeof(double), DoublesSerializer }, 
        };

        /// <summary>
        /// Read is 1 and Write is 2, so Read | Write is 3.
        /// </summary>
        [Flags]
        public enum AccessMode : int
        {
            Read  = 1 << 0,
            Write = 1 << 1,
        }

        /// <summary>
        /// Delta-writing context bound to one BitStream; WriteDeltaObject checks that binding by
        /// reference. Initialize does nothing with its arguments, and Uninitialize ends a delta by
        /// writing one false bit to that stream.
        /// </summary>
        internal class SerializationContextBitstreamDeltaCache : ISerializationContext
        {
            private BitStream bitstream;
            public BitStream Bitstream { get => bitstream; private set => bitstream = value; }

            public void Initialize(object value, Type type)
            {
            }

            public void Uninitialize()
            {
                Bitstream.WriteBool(false);
            }

            internal SerializationContextBitstreamDeltaCache(BitStream bitstream)
            {
                Bitstream = bitstream;
            }
        }

        /// <summary> Exception class for BitStream </summary>
        public class BitStreamException : Exception
        {
            public BitStreamException(string message = null, Exception innerException = null) : 
                base(message, innerException)
            { }
        }

        /// <summary>
        /// Per-stream scratch for reads: a BitSegment reused to describe the range, and a 128-byte
        /// array that FillArray fills.
        /// </summary>
        public class WorkBuffer
        {
            private BitSegment workSegment = new BitSegment();
            /// <summary>
            /// FillArray clears the first bufferSize bytes of this array and writes one byte per 8
            /// bits read, so reads must stay within 128 bytes.
            /// </summary>
            private byte[] workArray = new byte[128];
            public BitSegment WorkSegment { get => workSegment; private set => workSegment = value; }
            public byte[] WorkArray { get => workArray; private set => workArray = value; }
        }

        /// <summary>
        /// Thrown by Write and WriteDelta when IsAnonymousType reports true for the value's type or
        /// for the type given.
        /// </summary>
        public class AnonymousTypeException : Exception
        {
            public AnonymousTypeException(string message = null, Exception innerException = null) :
                base(message, innerException)
            { }
        }

        public class NotSerializableException : Exception
        {
            public NotSerializableException(string message = null, Exception innerException = null) :
                base(message, innerException)
            { }
        }

        /// <summary>
        /// No buffer is allocated here; the first write grows the null streamBuffer. Mode defaults
        /// to Write, so the stream starts empty and ready to append.
        /// </summary>
        public BitStream(BitStreamContext context, AccessMode mode = AccessMode.Write)
        {
            this.context = context;
            Mode = mode;

            Length = 0;
            Position = 0;
            EnableForceAlign = false;
        }

        /// <summary>
        /// Used for scratch streams: no context and no buffer, and Mode stays 0, which is neither
        /// Read nor Write. Writes still work because WriteBits does not look at Mode.
        /// </summary>
        public BitStream()
        {
            Length = 0;
            Position = 0;
            EnableForceAlign = false;
        }

        /// <summary> Initializes the bitstream from another one </summary>
        public BitStream(BitStream bitstream, AccessMode mode = AccessMode.Read)
        {
            // The array reference is shared, not copied, so bits written through either stream
            // land in the same bytes.
            this.streamBuffer = bitstream.streamBuffer;

            Length = bitstream.Length;
            Position = bitstream.Position;

            // Only the exact Write mode restarts at 0; Read | Write keeps the source's Length and
            // Position.
            if(mode == AccessMode.Write)
            {
                Length = 0;
                Position = 0;
            }

            Mode = mode;

            // The context is not carried over, so the new stream has none.
            EnableForceAlign = bitstream.EnableForceAlign;
        }

        /// <summary> Initializes the bitstream with an array </summary>
        public BitStream(byte[] buffer) : this(buffer, 0)
        { }

        /// <summary> Initializes the bitstream with an array </summary>
        public BitStream(byte[] buffer, int paddingBits)
        {
            // The whole array counts as written: a 4-byte buffer with 3 padding bits gives Length
            // 35. Position keeps its default of 0.
            OpenStream(buffer, paddingBits, AccessMode.Read | AccessMode.Write);
        }

        /// <summary> Initializes the bitstream with an array </summary>
        public BitStream(byte[] buffer, BitStreamContext context)
        {
            // Unlike the byte[] overloads without a context, this stream can serialize objects,
            // because WriteObject needs the context.
            this.context = context;
            OpenStream(buffer, 0, AccessMode.Read | AccessMode.Write);
        }

        /// <summary> Initializes the bitstream with an array </summary>
        public BitStream(ArraySegment<byte> buffer, int paddingBits)
        {
            // Reading starts at the segment's offset and stops after its last byte; see
            // OpenStream(ArraySegment).
            OpenStream(buffer, paddingBits, AccessMode.Read | AccessMode.Write);
        }

        /// <summary> Initializes the bitstream with an array </summary>
        public BitStream(ArraySegment<byte> buffer, BitStreamContext context)
        {
            this.context = context;
            // Opened in Write mode only, so IsReading is false, although Position still starts at
            // the segment's offset.
            OpenStream(buffer, 0, AccessMode.Write);
        }

        public void OpenStream(byte[] buffer, int paddingBits = 0, AccessMode mode = AccessMode.Read)
        {
            OpenStream(buffer, buffer.Length, paddingBits, mode);
        }

        /// <summary>
        /// length is given in bytes and converted to bits. Position is not touched, so reopening
        /// keeps the current read cursor.
        /// </summary>
        public void OpenStream(byte[] buffer, int length, int paddingBits = 0, AccessMode mode = AccessMode.Read)
        {
            streamBuffer = buffer;
            Length = length * bitsPerByte + paddingBits;
            Mode = mode;
            EnableForceAlign = false;
        }

        /// <summary>
        /// Both values are absolute in the array: Offset 2 and Count 3 give Position 16 and Length
        /// 40.
        /// </summary>
        public void OpenStream(ArraySegment<byte> buffer, int paddingBits = 0, AccessMode mode = AccessMode.Read)
        {
            streamBuffer = buffer.Array;
            Position = buffer.Offset   * bitsPerByte;
            Length   = (buffer.Offset + buffer.Count) * bitsPerByte + paddingBits;
            Mode     = mode;
            EnableForceAlign = false;
        }

        /// <summary>
        /// A fresh 8-byte array; WriteBits grows it as needed.
        /// </summary>
        public void OpenStream(AccessMode mode = AccessMode.Write)
        {
            streamBuffer = new byte[8];
            Position = 0;
            Length = 0;
            Mode = mode;
            EnableForceAlign = false;
        }

        /// <summary>
        /// The written bits as bytes, the last byte padded with zero bits; Length tells how many
        /// bits count.
        /// </summary>
        public byte[] ToByteArray()
        {
            // Rounds the bit count up to whole bytes: Length 13 gives 2 bytes. Copying starts at
            // byte 0 of the buffer, so a stream opened on a segment includes the bytes before its
            // offset. Min keeps the copy inside the buffer when Length reaches past its end, and
            // the remaining bytes stay zero.
            var bytes = new byte[(Length + bitsPerByte - 1) / bitsPerByte];
            if (streamBuffer != null)
                Array.Copy(streamBuffer, bytes, System.Math.Min(bytes.Length, streamBuffer.Length));
            return bytes;
        }

        /// <summary> Clears the bitstream. This will reset all the data </summary>
        public void Clear()
        {
            // Zeroes every byte but keeps the array, so its capacity is reused. Later writes OR
            // bits in and rely on these zeros.
            if (streamBuffer != null)
                Array.Clear(streamBuffer, 0, streamBuffer.Length);

            Length = 0;
            Position = 0;
        }

        /// <param name="stream">Will setup an intermediate buffer to contains the source stream data.
        /// This will be slightly inefficient since the destination stream won't be able to use directly the source buffer.</param>
        public void Write(BitStream stream)
        {
            // Copies from the source's read cursor to its end. For example, Length 13 at Position
            // 0 is 13 bits, taken as an 8-bit chunk and a 5-bit chunk into 2 bytes.
            int   bitsCount = stream.Length - stream.Position;
            int bytesCount  = (bitsCount % bitsPerByte > 0) ? (bitsCount / bitsPerByte) + 1 : (bitsCount / bitsPerByte);

            byte[] buffer = new byte[bytesCount];
            // Each chunk of up to 8 bits is peeked from the source, and then the same count is
            // skipped there.
            for (int i = 0; i < bytesCount; i++)
            {
                int bitNum  = i * bitsPerByte;
                int bitsNum = Math.Min(bitsPerByte, bitsCount - bitNum);
                buffer[i] = (byte)stream.PeekBits((ushort)bitsNum);
                stream.SkipMSB((ushort)bitsNum);
            }

            // Appends at this stream's Length, after whatever is already there.
            WriteBits(buffer, bitsCount, Length);
            // The Conditional attribute on AddBitsSent removes this call unless ENGINE_EDITABLE is
            // defined.
            AddBitsSent(bitsCount);
        }

        public void Write(object value)
        {
            Write(value, undefinedBitSize);
        }

        /// <summary>
        /// Routing order: the null and anonymous checks, a custom serializer, the ten primitives,
        /// enums, then WriteObject. Custom serializers are looked up only for reference types, so
        /// an entry registered for a struct is not used on this path.
        /// </summary>
        public void Write(object value, int bits)
        {
            if (value == null)
                throw new ArgumentException("Can't serialize null value.  Use bool primitive to preceed nullable value if you're serializing nullable().");

            var type = value.GetType();
            if (type.IsAnonymousType())
                throw new AnonymousTypeException($"Anonymous type {type.FullName} is not supported");

            // The dictionary lookup uses the exact runtime type, so an entry for a base class does
            // not catch its subclasses. A registered null entry counts as none.
            if (!type.IsValueType && context != null && context.CustomSerializers.TryGetValue(type, out Serializer serializer) && serializer != null)
            {
                serializer.Write(this, value, bits);
                return;
            }

            // Matches the boxed runtime value. Other value types fall through to the enum test or
            // WriteObject.
            switch (value)
            {
                case bool     vl: WriteBool(vl, bits); return;
                case byte     vl: WriteByte(vl, bits); return;
                case ushort   vl: WriteUShort(vl, bits); return;
                case uint     vl: WriteUInt(vl, bits); return;
                case ulong    vl: WriteULong(vl, bits); return;
                case short    vl: WriteShort(vl, bits); return;
                case int      vl: WriteInt(vl, bits); return;
                case long     vl: WriteLong(vl, bits); return;
                case float    vl: WriteFloat(vl, bits); return;
                case double   vl: WriteDouble(vl, bits); return;
            }

            if (type.IsValueType && typeof(Enum).IsAssignableFrom(type)) 
            {
                EnumsSerializer.Write(this, value, bits);
                return;
            }

            // WriteObject takes null, not undefinedBitSize, to mean the type's own width.
            WriteObject(value, type, bits == undefinedBitSize ? (int?)null : bits);
        }

        /// <summary>
        /// null means the type's own width; any number goes to the int overload unchanged.
        /// </summary>
        public void Write(object value, int? bits)
        {
            if (value == null)
                throw new ArgumentException("Can't serialize null value.  Use bool primitive to preceed nullable value if you're serializing nullable().");

            if (bits == null) Write(value);
            else Write(value, (int)bits);
        }

        public void Write(object value, Type type)
        {
            Write(value, type, undefinedBitSize);
        }

        /// <summary>
        /// A type as its StaticID and InstanceID in the given type table (null: a table of its own,
        /// which numbers as every table does).
        /// </summary>
        public void Write(Type type, WorldMetaInfo.TypeTable types)
        {
            TypeID typeID = (types ?? new WorldMetaInfo.TypeTable()).GetTypeID(type);
            // Each id goes through Write(object), so its width is that of its runtime type.
            Write(typeID.StaticID);
            Write(typeID.InstanceID);
        }

        /// <summary>
        /// Here the given type, not the value's runtime type, drives the custom-serializer lookup,
        /// the enum test and ResolveSerializer, while the primitive switch still matches the
        /// runtime value. A caller can therefore choose the serializer by passing a declared type.
        /// </summary>
        public void Write(object value, Type type, int bits)
        {
            if (value == null)
                throw new ArgumentException("Can't serialize null value.  Use bool primitive to preceed nullable value if you're serializing nullable().");

            if (type.IsAnonymousType())
                throw new AnonymousTypeException($"Anonymous type {type.FullName} is not supported");

            if (!type.IsValueType && context != null && context.CustomSerializers.TryGetValue(type, out Serializer serializer) && serializer != null)
            {
                serializer.Write(this, value, bits);
                return;
            }

            switch (value)
            {
                case bool     vl: WriteBool(vl, bits); return;
                case byte     vl: WriteByte(vl, bits); return;
                case ushort   vl: WriteUShort(vl, bits); return;
                case uint     vl: WriteUInt(vl, bits); return;
                case ulong    vl: WriteULong(vl, bits); return;
                case short    vl: WriteShort(vl, bits); return;
                case int      vl: WriteInt(vl, bits); return;
                case long     vl: WriteLong(vl, bits); return;
                case float    vl: WriteFloat(vl, bits); return;
                case double   vl: WriteDouble(vl, bits); return;
            }

            if (type.IsValueType && typeof(Enum).IsAssignableFrom(type)) 
            {
                EnumsSerializer.Write(this, value, bits);
                return;
            }

            WriteObject(value, type, bits == undefinedBitSize ? (int?)null : bits);
        }

        public void Write(object value, Type type, int? bits)
        {
            if (value == null)
                throw new ArgumentException("Can't serialize null value.  Use bool primitive to preceed nullable value if you're serializing nullable().");

            if (bits == null) Write(value, type);
            else Write(value, type, (int)bits);
        }

        /// <summary> Write a value an optionally try to synchronize it with the previous value sent to the stream. </summary>
        /// <param name="value">  Any serializable C# value. Use bool primitive to preceed nullable value if you're serializing nullable().</param>
        public void WriteDelta(object value, Type type, ISerializationContext serializationContext)
        {
            WriteDelta(value, type, serializationContext, undefinedBitSize);
        }

        /// <summary> Write a object value to the stream </summary>
        /// <param name="value">  Any serializable C# value. Use bool primitive to preceed nullable value if you're serializing nullable().</param>
        /// <param name="bits">   The number of bits used to serialize the value. Can be set to undefinedBitSize.</param>
        public void WriteDelta(object value, Type type, ISerializationContext serializationContext, int bits)
        {
            // Only a custom serializer for a reference type receives serializationContext. Every
            // other value falls back to a plain Write, and the context is not passed on.
            if (value == null)
                throw new ArgumentException("Can't serialize null value.  Use bool primitive to preceed nullable value if you're serializing nullable().");

            if (type.IsAnonymousType())
                throw new AnonymousTypeException($"Anonymous type {type.FullName} is not supported");

            if (!type.IsValueType && context != null && context.CustomSerializers.TryGetValue(type, out Serializer serializer) && serializer != null)
            {
                serializer.WriteDelta(this, value, serializationContext, bits);
                return;
            }

            Write(value, type, bits);
        }

        public void WriteDelta(object value, Type type, ISerializationContext serializationContext, int? bits)
        {
            if (value == null)
                throw new ArgumentException("Can't serialize null value.  Use bool primitive to preceed nullable value if you're serializing nullable().");

            if (bits == null)
                WriteDelta(value, type, serializationContext);
            else
                WriteDelta(value, type, serializationContext, (int)bits);
        }

        /// <summary>
        /// This method and the other Write* methods without a width pass undefinedBitSize, which
        /// each serializer turns into its BitSize: 1 for bool, 8 for byte, and 16, 32 or 64 for the
        /// rest, by sizeof.
        /// </summary>
        public void WriteBool(bool value)
        {
            BoolsSerializer.WriteBool(this, value, undefinedBitSize);
        }

        public void WriteByte(byte value)
        {
            BytesSerializer.WriteByte(this, value, undefinedBitSize);
        }

        public void WriteUShort(ushort value)
        {
            UShortsSerializer.WriteUShort(this, value, undefinedBitSize);
        }

        public void WriteUInt(uint value)
        {
            UIntsSerializer.WriteUInt(this, value, undefinedBitSize);
        }

        public void WriteULong(ulong value)
        {
            ULongsSerializer.WriteULong(this, value, undefinedBitSize);
        }

        public void WriteShort(short value)
        {
            ShortsSerializer.WriteShort(this, value, undefinedBitSize);
        }

        public void WriteInt(int value)
        {
            IntsSerializer.WriteInt(this, value, undefinedBitSize);
        }

        public void WriteLong(long value)
        {
            LongsSerializer.WriteLong(this, value, undefinedBitSize);
        }

        public void WriteFloat(float value)
        {
            FloatsSerializer.WriteFloat(this, value, undefinedBitSize);
        }

        public void WriteDouble(double value)
        {
            DoublesSerializer.WriteDouble(this, value, undefinedBitSize);
        }

        /// <summary>
        /// With a width, only the first bits bits of the value's bytes are written. On a
        /// little-endian machine WriteInt(x, 12) keeps x's 12 low-order bits. A width above the
        /// type's size reads past its byte array and throws.
        /// </summary>
        public void WriteBool(bool value, int bits)
        {
            BoolsSerializer.WriteBool(this, value, bits);
        }

        public void WriteByte(byte value, int bits)
        {
            BytesSerializer.WriteByte(this, value, bits);
        }

        public void WriteUShort(ushort value, int bits)
        {
            UShortsSerializer.WriteUShort(this, value, bits);
        }

        public void WriteUInt(uint value, int bits)
        {
            UIntsSerializer.WriteUInt(this, value, bits);
        }

        public void WriteULong(ulong value, int bits)
        {
            ULongsSerializer.WriteULong(this, value, bits);
        }

        public void WriteShort(short value, int bits)
        {
            ShortsSerializer.WriteShort(this, value, bits);
        }

        public void WriteInt(int value, int bits)
        {
            IntsSerializer.WriteInt(this, value, bits);
        }

        public void WriteLong(long value, int bits)
        {
            LongsSerializer.WriteLong(this, value, bits);
        }

        public void WriteFloat(float value, int bits)
        {
            FloatsSerializer.WriteFloat(this, value, bits);
        }

        public void WriteDouble(double value, int bits)
        {
            DoublesSerializer.WriteDouble(this, value, bits);
        }

        /// <summary>
        /// length is in bits. bytesLength counts one byte more than the whole bytes: 16 bits give
        /// 3.
        /// </summary>
        public void WritePaddedByteArray(byte[] buffer, int length)
        {
            int bytesLength = (length / bitsPerByte) + 1;
            // Example: Capacity 8, Length 40 and length 32 give bytesLength 5; 40 + 40 >= 64, so
            // the array grows to max(16, 5 + 5 + 1) = 16 bytes.
            if (Length + (bytesLength * bitsPerByte) >= Capacity * bitsPerByte)
            {
                //Resize
                ArrayResize(ref streamBuffer, Math.Max(Capacity * 2, (Length / bitsPerByte) + bytesLength + 1));
            }

            // When both the data and the write end sit on byte boundaries, whole bytes are copied:
            // bytesLength - 1 of them, which is exactly length / 8. Array.Copy overwrites the
            // target bytes rather than ORing into them.
            if (length % bitsPerByte == 0 && Length % bitsPerByte == 0)
            {
                Array.Copy(buffer, 0, streamBuffer, Length / bitsPerByte, bytesLength-1);
            }
            else
            {
                int destByteIndex = Length / bitsPerByte;
                int destBitIndex = Length % bitsPerByte;
                int srcBitsLength = length;

                // Otherwise CopyBits ORs length bits, one at a time, from bit 0 of buffer to the
                // current write end.
                CopyBits(buffer, 0, 0, srcBitsLength, ref streamBuffer, destByteIndex, destBitIndex);
            }

            // Length grows by exactly length bits; no padding is added to it.
            Length += length;
        }

        /// <summary>
        /// Adds to the context's counters only when a context is present. Each counted write also
        /// adds 7, the most bits a byte alignment can waste, when force-align is on for both the
        /// context and this stream.
        /// </summary>
        [Conditional("ENGINE_EDITABLE")]
        private void AddBitsSent(int bits)
        {
            if (context?.ResolvedSerializersCache == null)
                return;

            context.totalBits += bits;
            context.alignmentCostBit += (context.EnableForceAlign && enableForceAlign ? 7 : 0);
        }

        /// <summary>
        /// Requires the delta context to belong to this stream. It then reuses the type's cached
        /// serializer or caches a new ObjectSerializer; the cast expects that cache entry to be an
        /// ObjectSerializer.
        /// </summary>
        private void WriteDeltaObject(object value, Type type, ISerializationContext serializationContext, int? bits)
        {
            if (serializationContext.Bitstream != this)
                throw new ArgumentException("serializationContext was not created with that bitstream.");

            if (!context.ResolvedSerializersCache.TryGetValue(type, out var objectSerializer))
            {
                objectSerializer = new ObjectSerializer();
                context.ResolvedSerializersCache.Add(type, objectSerializer);
            }

            var objectSerializerCasted = objectSerializer as ObjectSerializer;
            objectSerializerCasted.WriteDelta(this, value, serializationContext, bits ?? undefinedBitSize);
        }

        /// <summary>
        /// The first match wins, so the order of these checks decides the format of any type that
        /// matches more than one.
        /// </summary>
        private void WriteObject(object value, Type type, int? bits)
        {
            // ForceAlign is set on the serializer, which is cached and shared within the context,
            // for the length of this call. It is reset to false after the call returns.
            var objectSerializer = ResolveSerializer(type);

            objectSerializer.ForceAlign = context.EnableForceAlign;
            objectSerializer.Write(this, value, bits == null ? undefinedBitSize : (int)bits);
            objectSerializer.ForceAlign = false;
        }

        /// <summary>
        /// The serializer of a type for this stream's context, resolved once per context and type.
        /// </summary>
        private Serializer ResolveSerializer(Type type)
        {
            // Checks run in a fixed order, and the first match is cached for the type in this
            // context, so later calls skip the chain. Exact tests (==) need the type itself, while
            // IsSubclassOf and IsAssignableFrom tests also take derived types. IsSubclassOf
            // excludes the base class itself.
            if (!context.ResolvedSerializersCache.TryGetValue(type, out var objectSerializer))
            {
                if (type.IsArray && !type.IsArraySegment())
                {
                    objectSerializer = new ArraySerializer();
                }
                else if (type == typeof(BitStream))
                {
                    // A BitStream value is written as its raw bits, with no length prefix.
                    objectSerializer = new BinarySerializer();
                }
                else if (type.IsArraySegment())
                {
                    objectSerializer = new ArraySegmentSerializer();
                }
                else if (type.IsGenericList())
                {
                    objectSerializer = new ListSerializer();
                }
                else if (type.IsGenericLinkedList())
                {
                    objectSerializer = new LinkedListSerializer();
                }
                else if (type.IsGenericDictionary())
                {
                    objectSerializer = new DictionarySerializer();
                }
                else if (type.IsGenericSet())
                {
                    objectSerializer = new SetSerializer();
                }
                else if (type.IsGenericHashSet())
                {
                    objectSerializer = new HashSetSerializer();
                }
                else if (type.IsGenericSerializableCollection())
                {
                    objectSerializer = new SerializableCollectionSerializer();
                }
                else if (type.IsKeyValuePair())
                {
                    objectSerializer = new KeyValuePairSerializer();
                }
                else if (type == typeof(Type))
                {
                    objectSerializer = new TypeSerializer();
                }
                else if (type == typeof(DateTime))
                {
                    objectSerializer = new DateTimeSerializer();
                }
                else if (type == typeof(TimeSpan))
                {
                    objectSerializer = new TimespanSerializer();
                }
                else if (type == typeof(DateTimeOffset))
                {
                    objectSerializer = new DateTimeOffsetSerializer();
                }
                else if (type == typeof(Uri))
                {
                    objectSerializer = new UriSerializer();
                }
                else if (type == typeof(string))
                {
                    objectSerializer = new StringSerializer();
                }
                else if (type == typeof(Vector3))
                {
                    objectSerializer = new Vector3Serializer();
                }
                else if (type == typeof(Time))
                {
                    objectSerializer = new TimeSerializer();
                }
                else if (type == typeof(Angle))
                {
                    objectSerializer = new AngleSerializer();
                }
                else if (type == typeof(Quaternion))
                {
                    objectSerializer = new QuaternionSerializer();
                }
                else if (type.IsSubclassOf(typeof(Ixtarex.Engine.Component.Unresolved)))
                {
                    objectSerializer = new UnresolvedComponentSerializer();
                }
                else if (type.IsSubclassOf(typeof(Ixtarex.Engine.GameObject.Unresolved)))
                {
                    objectSerializer = new UnresolvedGameObjectSerializer();
                }
                else if (type == typeof(UnresolvedComponent))
                {
                    objectSerializer = new ComponentReferenceSerializer();
                }
                else if (type == typeof(UnresolvedGameObject))
                {
                    objectSerializer = new GameObjectReferenceSerializer();
                }
                else if (typeof(Ixtarex.Engine.RPC).IsAssignableFrom(type))
                {
                    objectSerializer = new RPCSerializer();
                }
                else if (typeof(RemoteRequest).IsAssignableFrom(type) || typeof(RemoteResponse).IsAssignableFrom(type))
                {
                    objectSerializer = new RemoteRequestResponseSerializer();
                }
                else if (type == typeof(RemoteRequestContext.Response))
                {
                    objectSerializer = new ResponseSerializer();
                }
                else if (typeof(CommanderComponent.Frame).IsAssignableFrom(type))
                {
                    objectSerializer = new FrameSerializer();
                }
                else if (type == typeof(ServerData))
                {
                    objectSerializer = new ServerDataSerializer();
                }
                else if (typeof(Newtonsoft.Json.Linq.JToken).IsAssignableFrom(type))
                {
                    objectSerializer = new JsonSerializer();
                }
                else if (type == typeof(World))
                {
                    objectSerializer = new WorldSerializer();
                }
                else if (type == typeof(System.Threading.CancellationToken))
                {
                    objectSerializer = new CancellationTokenSerializer();
                }
                else if (type == typeof(Ixtarex.OnlinePlatform.Credential))
                {
                    objectSerializer = new CredentialSerializer();
                }
                else
                {
                    // Any type not matched above is written member by member through reflection.
                    objectSerializer = new ObjectSerializer();
                }

                context.ResolvedSerializersCache.Add(type, objectSerializer);
            }

            return objectSerializer;
        }

        //Retrieve bits if seek forward; clear bits if seek backward
        internal void Seek(int pos)
        {
            Logger.Assert(pos >= 0 && pos <= Length);

            // Example: Position 20 and pos 5 give a distance of 15, which is under 32. bitOffset
            // is -15 % 8 = -7. byteOffset is -15 / 8 - 1 = -2, because C# division truncates
            // toward zero and the -1 turns that into a floor.
            int remainingBitsToSeek = Math.Min(Math.Abs(Position - pos), sizeof(int) * bitsPerByte);
            int bitOffset = (pos - Position) % (bitsPerByte);
            int byteOffset = (pos - Position) / (bitsPerByte) + (bitOffset >= 0 ? 0 : -1);
            int lastByte = 0;

            if (bitOffset >= 0)
            {
                lastByte = streamBuffer[Position / bitsPerByte + byteOffset + 3] << (Math.Min(bitOffset, remainingBitsToSeek));
                lastByte |= streamBuffer[Position / bitsPerByte + byteOffset + 2] << (Math.Min(bitOffset + bitsPerByte, remainingBitsToSeek));
                lastByte |= streamBuffer[Position / bitsPerByte + byteOffset + 1] << (Math.Min((bitOffset + bitsPerByte * 2), remainingBitsToSeek));
                lastByte |= streamBuffer[Position / bitsPerByte + byteOffset + 0] << (Math.Min((bitOffset + bitsPerByte * 3), remainingBitsToSeek));
                lastByte = (lastByte << bitOffset) >> (bitOffset);
            }
            else
            {
                lastByte = streamBuffer[Position / bitsPerByte + byteOffset + 0] >> (Math.Min(-bitOffset, remainingBitsToSeek));
                lastByte |= streamBuffer[Position / bitsPerByte + byteOffset + 1] << (Math.Min(-bitOffset + bitsPerByte, remainingBitsToSeek));
                lastByte |= streamBuffer[Position / bitsPerByte + byteOffset + 2] << (Math.Min(-bitOffset + bitsPerByte * 2, remainingBitsToSeek));
                lastByte |= streamBuffer[Position / bitsPerByte + byteOffset + 3] << (Math.Min(-bitOffset + bitsPerByte * 3, remainingBitsToSeek));
                lastByte = (lastByte << (bitsPerByte + bitOffset)) >> (bitsPerByte + bitOffset);
            }

            // One entry per bit, each 0 or 1.
            byte[] bytes = new byte[remainingBitsToSeek];

            lastByte = (pos >= Position) ? (int)((uint)lastByte >> (32-remainingBitsToSeek)) : 0; //Avoid clearing bits if we are seeking forward

            // Unpacks the int into bytes, lowest bit first.
            for (int i = 0; i < remainingBitsToSeek; i++)
            {
                bytes[i] = (byte)(lastByte & 0x01);
                lastByte >>= 1;
            }

            WriteBits(bytes, remainingBitsToSeek, pos, false);
        }

        /// <summary>
        /// Only grows the array. An array of newSize or more is kept; a smaller or null one is
        /// replaced by a zero-filled array of newSize, with the old bytes at the front.
        /// </summary>
        private static void ArrayResize<T>(ref T[] array, int newSize)
        {
            if(array == null || array.Length < newSize)
            {
                var newArray = new T[newSize];
                if (array != null)
                    Array.Copy(array, 0, newArray, 0, array.Length);
                array = newArray;
            }
        }

        /// <summary>
        /// Copies srcLen bits, least significant first, from bit srcBegin after byte srcIndex of
        /// src to bit dstBegin after byte dstIndex of dst. Bits are ORed in, so a 1 already in dst
        /// stays 1, and dst must be long enough because the method never grows it. Example: with
        /// srcBegin 0 and dstBegin 3, source bit 5 lands in dst byte dstIndex + 1 at bit 0.
        /// </summary>
        private static void CopyBits(byte[] src,
                                     int srcIndex,
                                     int srcBegin,
                                     int srcLen,
                                     ref byte[] dst,
                                     int dstIndex,
                                     int dstBegin)
        {
            var range = srcBegin + srcLen;

            for (var i = srcBegin; i < range; ++i)
            {
                int shiftAmount = i % bitsPerByte;
                byte srcByte = src[srcIndex + (i / 8)];
                // The byte is promoted to a non-negative int, so % 2 yields its lowest bit.
                bool srcBit = (srcByte >> shiftAmount) % 2 == 1;

                int dstArrayIndex = dstIndex + ((i - srcBegin + dstBegin) / bitsPerByte);
                int dstShiftAmount = (i - srcBegin + dstBegin) % bitsPerByte;
                byte dstByte = dst[dstArrayIndex];

                dstByte |= (byte)(((srcBit ? 1 : 0) << dstShiftAmount) & 0xFF);
                dst[dstArrayIndex] = dstByte;
            }
        }

        /// <summary>
        /// Rounds Position up to a byte boundary: 13 becomes 16, and 16 stays 16 because the outer
        /// % 8 turns a full 8 into 0.
        /// </summary>
        private void AlignRead()
        {
            Position += (bitsPerByte - (Position % bitsPerByte)) % bitsPerByte;
        }

        /// <summary>
        /// Same rounding for Length, plus aligningBitsCount.
        /// </summary>
        private void AlignWrite()
        {
            Length += (bitsPerByte - (Length % bitsPerByte)) % bitsPerByte + aligningBitsCount;
        }

        /// <summary>
        /// Where AlignRead would put Position, without moving it.
        /// </summary>
        private int AlignedPosition => Position + (bitsPerByte - (Position % bitsPerByte)) % bitsPerByte;

        /// <summary>
        /// Writes length bits from buffer into the stream, starting at bit offset, after growing
        /// the array with 50% headroom. Example: Length 10, offset 10 and length 12 give maxLength
        /// 22 and maxSize 3, so a buffer under 3 bytes grows to 4. Bits are ORed in, so the target
        /// bits must be 0 beforehand for the result to equal the source. Length ends at the larger
        /// of itself and offset + length, even if a bit was skipped.
        /// </summary>
        private void WriteBits(byte[] buffer, int length, int offset = 0, bool aligned = true)
        {
            int maxLength = Math.Max(Length, offset + length);
            int maxSize = (maxLength / bitsPerByte) + 1;

            if (maxSize > Capacity)
            {
                ArrayResize(ref streamBuffer, maxSize + maxSize / 2);
            }

            for (int i = 0; i < length; ++i)
            {
                // When this check reports false, that bit is skipped and the loop continues.
                if (Logger.Verify(Length + i <= Capacity * bitsPerByte, "Memory allocation failed"))
                {
                    // With aligned true, source bit i is read. With aligned false, bit length - i
                    // is read, so the source is taken from bit length down to bit 1.
                    int bit = (buffer[(aligned ? i : length - i) / bitsPerByte] >> ((aligned ? i : length - i) & ((bitsPerByte)-1))) & (0x1);
                    streamBuffer[(offset + i) / bitsPerByte] |= (byte)(bit << ((offset + i) % bitsPerByte));
                }
            }

            Length = maxLength;
        }

        /// <summary>
        /// Copies up to length bits at Position into workBuffer.WorkArray, least significant bit
        /// first from byte 0, then advances Position by the bits read. bufferSize is clamped to the
        /// bytes left in the array from Position's byte. With Position 13, the segment starts at
        /// byte 1, bit 5.
        /// </summary>
        private void ReadBits(int length, int bufferSize, BitSegment segment, bool aligned = true)
        {
            bufferSize = Math.Min(streamBuffer.Length - Position / bitsPerByte, bufferSize);

            int readableBits = Length - Position;

            int bitsRead = Math.Min(length, bufferSize * bitsPerByte);
            // When fewer bits remain before Length, nothing is copied and Position stays put.
            if (Logger.Verify(bitsRead <= readableBits, "Not enough bits remaining in bitstream."))
            {
                segment.Bits = streamBuffer;

                segment.ByteIndex = Position / bitsPerByte;
                segment.BitIndex = Position % bitsPerByte;

                segment.BitLength = length;
                var workArray = workBuffer.WorkArray;
                segment.FillArray(ref workArray, bufferSize);

                Position += bitsRead;
            }
        }

        /// <summary>
        /// Works like ReadBits but leaves Position where it is.
        /// </summary>
        private void PeekBits(int length, int bufferSize, BitSegment segment, bool aligned = true)
        {
            bufferSize = Math.Min(streamBuffer.Length - Position / bitsPerByte, bufferSize);

            int readableBits = Length - Position;

            int bitsRead = Math.Min(length, bufferSize * bitsPerByte);
            if (Logger.Verify(bitsRead <= readableBits, "Not enough bits remaining in bitstream."))
            {
                segment.Bits = streamBuffer;

                segment.ByteIndex = Position / bitsPerByte;
                segment.BitIndex = Position % bitsPerByte;

                segment.BitLength = length;
                var workArray = workBuffer.WorkArray;
                segment.FillArray(ref workArray, bufferSize);
            }
        }

        /// <summary>
        /// A bit range: Bits is the array, ByteIndex and BitIndex locate the first bit (BitIndex is
        /// 0 to 7 in normal use), and BitLength is the count.
        /// </summary>
        public class BitSegment
        {
            private byte[] bits;
            private int byteIndex;
            private int bitIndex;
            private int bitLength;

            public byte[] Bits { get => bits; set => bits = value; }
            public int ByteIndex { get => byteIndex; set => byteIndex = value; }
            public int BitIndex { get => bitIndex; set => bitIndex = value; }
            public int BitLength { get => bitLength; set => bitLength = value; }

            /// <summary>
            /// Clears bytesToClear bytes of byteArray, then packs BitLength bits into it, 8 per
            /// output byte, least significant first. It also moves ByteIndex forward by one per
            /// pass, so the segment is not reusable unchanged. Example: BitLength 10 and BitIndex 5
            /// give size 1 and remainder 2; pass 0 copies 8 bits, pass 1 copies 2, and ByteIndex
            /// ends 2 past its start.
            /// </summary>
            public void FillArray(ref byte[] byteArray, int bytesToClear)
            {
                Array.Clear(byteArray, 0, bytesToClear);

                int remainderBits = BitLength % bitsPerByte;
                int size = (BitLength / bitsPerByte);

                // The loop runs size + 1 times; when BitLength is a multiple of 8, the last pass
                // copies 0 bits.
                for (int i = 0; i <= size; i++)
                {
                    for (int j = 0; j < Math.Min(bitsPerByte, remainderBits + (i < size ? bitsPerByte : 0)); j++)
                    {
                        // j + BitIndex can reach 14, so one output byte's bits may straddle two
                        // source bytes; the / 8 picks the next one.
                        byte bit = (byte)((Bits[ByteIndex + (j + BitIndex) / bitsPerByte] >> ((j + BitIndex) % bitsPerByte)) & 1);
                        byteArray[i] |= (byte)(bit << j);
                    }

                    ByteIndex += 1;
                }
            }
        }

        /// <summary>
        /// Shared by all streams built with it. It holds the custom serializers supplied by the
        /// caller, a cache of resolved serializers, the World used by type and reference
        /// serializers, and the bit counters.
        /// </summary>
        public class BitStreamContext
        {
            private Dictionary<Type, Serializer> customSerializers;
            private Dictionary<Type, Serializer> resolvedSerializersCache;
            private World world;
            private bool enableForceAlign;
            /// <summary>
            /// Both counters are raised by AddBitsSent, which only runs in ENGINE_EDITABLE builds.
            /// </summary>
            internal long alignmentCostBit;
            internal long totalBits;
            internal Dictionary<Type, Serializer> CustomSerializers { get => customSerializers; private set => customSerializers = value; }
            internal Dictionary<Type, Serializer> ResolvedSerializersCache { get => resolvedSerializersCache; private set => resolvedSerializersCache = value; }
            /// <summary>
            /// The share of counted bits spent on alignment: 70 of 1000 gives 0.07. With no bits
            /// counted, 0 / 0f gives NaN rather than an exception.
            /// </summary>
            public float AlignmentCost => alignmentCostBit / (float)totalBits;
            public World World { get => world; private set => world = value; }
            public bool EnableForceAlign { get => enableForceAlign; private set => enableForceAlign = value; }

            public BitStreamContext(World world, Dictionary<Type, Serializer> serializers = null, bool enableForceAlign = false)
            {
                World = world;
                CustomSerializers = serializers;
                EnableForceAlign = enableForceAlign;

                // A null argument becomes an empty table, so CustomSerializers is never null after
                // construction.
                if (CustomSerializers == null)
                    CustomSerializers = new Dictionary<Type, Serializer>();

                // Each context starts its own cache, so resolved serializers and their
                // per-instance state are not shared between contexts.
                ResolvedSerializersCache = new Dictionary<Type, Serializer>();
            }
        }

        /// <summary>
        /// Base of all serializers. Its Write turns the value into bytes with ToByteArray, copies
        /// them into a scratch stream and appends that stream. Subclasses with their own format
        /// override Write and call back into the stream instead.
        /// </summary>
        public abstract class Serializer
        {
            /// <summary>
            /// Width used when a caller passes undefinedBitSize; the parameterless constructor sets
            /// it to undefinedBitSize itself.
            /// </summary>
            private int DefaultBitSize;
            /// <summary>
            /// Upper bound that Logger.Assert checks in Write.
            /// </summary>
            public int MaxBitSize;
            private bool forceAlign;
            /// <summary>
            /// WriteObject sets it from the context around one call, and Write copies it into
            /// scratch streams.
            /// </summary>
            public bool ForceAlign { protected get => forceAlign; set => forceAlign = value; }

            public Serializer(int defaultBitSize, int maxBitSize)
            {
                DefaultBitSize = defaultBitSize;
                MaxBitSize = maxBitSize;
            }

            /// <summary>
            /// A serializer whose width comes from the value: the type's own width by default, no upper bound.
            /// </summary>
            protected Serializer() : this(undefinedBitSize, int.MaxValue)
            {
            }

            /// <summary>
            /// In this code the dictionary, set and serializable-collection serializers return
            /// true.
            /// </summary>
            public virtual bool SupportsDeltaSynchronization => false;

            public virtual void Write(BitStream stream, object value) 
            {
                Write(stream, value, DefaultBitSize);
            }

            public virtual void Write(BitStream stream, object value, int bits)
            {
                // After this step bits can still be undefinedBitSize, when DefaultBitSize is; the
                // step after ToByteArray then takes the width from the byte form.
                if (bits == undefinedBitSize)
                    bits = DefaultBitSize;

                Logger.Assert(bits <= MaxBitSize);

                var scratch = new BitStream();
                scratch.EnableForceAlign = ForceAlign;

                byte[] bytes = ToByteArray(value);
                // With no width of its own, the value's whole byte form is copied.
                if (bits == undefinedBitSize)
                    bits = bytes.Length * bitsPerByte;

                ushort bitIndex = 0;
                ushort byteIndex = 0;

                // One pass is enough when bits fit in the byte form. For example, a 3-byte form
                // with no width gives 24 bits, written at offset 0 of the scratch stream.
                while (bits > 0)
                {
                    int bitsToCopy = (int)Math.Min((uint)bits, (uint)(bytes.Length * bitsPerByte - bitIndex));
                    scratch.WriteBits(bytes, bitsToCopy, byteIndex * bitsPerByte + bitIndex);
                    bits -= bitsToCopy;
                    bitIndex = 0;
                    byteIndex++;
                }

                int lengthBit = scratch.Length;

                // A width that is not a whole number of bytes fails this check unless ForceAlign
                // is set; the check only reports.
                Logger.Verify(lengthBit % bitsPerByte == 0 || ForceAlign, "A BitStream should be align before and after an object is written");

                // Appends the scratch bits to stream at its Length.
                stream.Write(scratch);
            }

            public virtual void WriteDelta(BitStream stream, object value, ISerializationContext serializationContext)
            {
                WriteDelta(stream, value, serializationContext, DefaultBitSize);
            }

            /// <summary>
            /// Falls back to a plain Write by default; serializationContext is not used.
            /// </summary>
            public virtual void WriteDelta(BitStream stream, object value, ISerializationContext serializationContext, int bits)
            {
                Write(stream, value, bits);
            }

            /// <summary>
            /// The byte form of a value, for the serializers that have one; the others write and read
            /// their members themselves.
            /// </summary>
            protected virtual object FromBitSegment(byte[] byteCache, BitSegment segment)
            {
                throw new NotSupportedException(GetType().Name + " has no byte form");
            }

            /// <summary>
            /// A serializer that relies on the base Write must override this, or the write throws
            /// NotSupportedException.
            /// </summary>
            protected virtual byte[] ToByteArray(object value)
            {
                throw new NotSupportedException(GetType().Name + " has no byte form");
            }

            /// <summary>
            /// Reads back a value of the given type as Write wrote it.
            /// </summary>
            public virtual object Read(BitStream stream, Type type, int bits)
            {
                throw new NotSupportedException(GetType().Name + " cannot read a " + type.Name);
            }
        }

        private abstract partial class PrimitiveSerializer : Serializer
        {
            /// <summary>
            /// Writes the first bits bits of value into a fresh scratch stream at offset 0 and
            /// appends that stream. BitConverter gives the machine's byte order, so on a
            /// little-endian machine a narrow width keeps the low-order bits. A width above
            /// value.Length * 8 reads past the array and throws, and unlike the base Write, no
            /// byte-alignment check is made here.
            /// </summary>
            protected void WritePrimitive(BitStream stream, byte[] value, int bits)
            {
                var scratch = new BitStream();
                scratch.EnableForceAlign = ForceAlign;
                scratch.WriteBits(value, bits);
                stream.Write(scratch);
            }
        }

        private partial class BoolSerializer : PrimitiveSerializer
        {
            /// <summary>
            /// BitConverter.GetBytes(bool) gives one byte, 1 or 0, so the single bit written is
            /// that value.
            /// </summary>
            public const int BitSize = 1;

            public override void Write(BitStream stream, object value, int bits)
            {
                if (bits == undefinedBitSize)
                    bits = BitSize;

                // This only reports; the write below still uses bits as passed.
                Logger.Verify(bits == 1, "Bits to serialize for a BoolSerializer should be 1, skipping bit operation");            

                WritePrimitive(stream, BitConverter.GetBytes((bool)value), bits);
            }

            public void WriteBool(BitStream stream, bool value, int bits = BitSize)
            {
                Write(stream, value, bits);
            }
        }

        private partial class CharSerializer : PrimitiveSerializer
        {
            /// <summary>
            /// A char is one UTF-16 code unit, 16 bits.
            /// </summary>
            public const int BitSize = 16;

            public override void Write(BitStream stream, object value, int bits)
            {
                if (bits == undefinedBitSize)
                    bits = BitSize;

                WritePrimitive(stream, BitConverter.GetBytes((char)value), bits);
            }

            public void WriteChar(BitStream stream, char value, int bits = BitSize)
            {
                Write(stream, value, bits);
            }
        }

        private partial class ByteSerializer : PrimitiveSerializer
        {
            public const int BitSize = 8;
            public override void Write(BitStream stream, object value, int bits)
            {
                if (bits == undefinedBitSize)
                    bits = BitSize;

                // A byte needs no conversion, so it is wrapped in a one-element array.
                WritePrimitive(stream, new[] { (byte)value }, bits);
            }

            public void WriteByte(BitStream stream, byte value, int bits = BitSize)
            {
                Write(stream, value, bits);
            }
        }

        private partial class UShortSerializer : PrimitiveSerializer
        {
            /// <summary>
            /// 16 bits. The other integer widths below follow the same sizeof rule: 32 for uint and
            /// int, 64 for ulong and long, 16 for short.
            /// </summary>
            public const int BitSize = sizeof(ushort) * bitsPerByte;
            public override void Write(BitStream stream, object value, int bits)
            {
                if (bits == undefinedBitSize)
                    bits = BitSize;

                WritePrimitive(stream, BitConverter.GetBytes((ushort)value), bits);
            }

            public void WriteUShort(BitStream stream, ushort value, int bits = BitSize)
            {
                Write(stream, value, bits);
            }
        }

        private partial class UIntSerializer : PrimitiveSerializer
        {
            public const int BitSize = sizeof(uint) * bitsPerByte;
            public override void Write(BitStream stream, object value, int bits)
            {
                if (bits == undefinedBitSize)
                    bits = BitSize;

                WritePrimitive(stream, BitConverter.GetBytes((uint)value), bits);
            }

            public void WriteUInt(BitStream stream, uint value, int bits = BitSize)
            {
                Write(stream, value, bits);
            }
        }

        private partial class ULongSerializer : PrimitiveSerializer
        {
            public const int ULongBitSize = sizeof(ulong) * bitsPerByte;
            public override void Write(BitStream stream, object value, int bits)
            {
                if (bits == undefinedBitSize)
                    bits = ULongBitSize;

                WritePrimitive(stream, BitConverter.GetBytes((ulong)value), bits);
            }

            public void WriteULong(BitStream stream, ulong value, int bits = ULongBitSize)
            {
                Write(stream, value, bits);
            }
        }

        private partial class ShortSerializer : PrimitiveSerializer
        {
            public const int ShortBitSize = sizeof(short) * bitsPerByte;

            public override void Write(BitStream stream, object value, int bits)
            {
                if (bits == undefinedBitSize)
                    bits = ShortBitSize;

                WritePrimitive(stream, BitConverter.GetBytes((short)value), bits);
            }

            public void WriteShort(BitStream stream, short value, int bits = ShortBitSize)
            {
                Write(stream, value, bits);
            }
        }

        private partial class IntSerializer : PrimitiveSerializer
        {
            public const int IntBitSize = sizeof(int) * bitsPerByte;
            public override void Write(BitStream stream, object value, int bits)
            {
                if (bits == undefinedBitSize)
                    bits = IntBitSize;

                // A negative value keeps its two's-complement bits, so on a little-endian machine
                // -1 written with 4 bits is 1111.
                WritePrimitive(stream, BitConverter.GetBytes((int)value), bits);
            }

            public void WriteInt(BitStream stream, int value, int bits = IntBitSize)
            {
                Write(stream, value, bits);
            }
        }

        private partial class LongSerializer : PrimitiveSerializer
        {
            public const int LongBitSize = sizeof(long) * bitsPerByte;
            public override void Write(BitStream stream, object value, int bits)
            {
                if (bits == undefinedBitSize)
                    bits = LongBitSize;

                WritePrimitive(stream, BitConverter.GetBytes((long)value), bits);
            }

            public void WriteLong(BitStream stream, long value, int bits = LongBitSize)
            {
                Write(stream, value, bits);
            }
        }

        private partial class FloatSerializer : PrimitiveSerializer
        {
            public const int FloatBitSize = sizeof(float) * bitsPerByte;
            public override void Write(BitStream stream, object value, int bits)
            {
                if (bits == undefinedBitSize)
                    bits = FloatBitSize;

                // The IEEE 754 bits are written unchanged. On a little-endian machine a width
                // under 32 keeps the low mantissa bits, not a rounded value.
                WritePrimitive(stream, BitConverter.GetBytes((float)value), bits);
            }

            public void WriteFloat(BitStream stream, float value, int bits = FloatBitSize)
            {
                Write(stream, value, bits);
            }
        }

        private partial class DoubleSerializer : PrimitiveSerializer
        {
            public const int DoubleBitSize = sizeof(double) * bitsPerByte;
            public override void Write(BitStream stream, object value, int bits)
            {
                if (bits == undefinedBitSize)
                    bits = DoubleBitSize;

                // The same holds for double, with 64 bits.
                WritePrimitive(stream, BitConverter.GetBytes((double)value), bits);
            }

            public void WriteDouble(BitStream stream, double value, int bits = DoubleBitSize)
            {
                Write(stream, value, bits);
            }
        }

        private partial class CurveSerializer : Serializer
        {
            /// <summary>
            /// Always throws NotSupportedException.
            /// </summary>
            public override void Write(BitStream stream, object value, int bits)
            {
                throw new NotSupportedException();
            }
        }

        private partial class BinarySerializer : Serializer
        {
            public void WriteAligned(BitStream stream, byte[] buffer, int length)
            {
                stream.WritePaddedByteArray(buffer, length);
            }

            /// <summary>
            /// The width must be undefinedBitSize; any other width is only reported. Writes the
            /// source's bits from byte 0 up to its Length, whatever its Position, with no length
            /// prefix.
            /// </summary>
            public override void Write(BitStream stream, object value, int bits)
            {
                Logger.Verify(bits == undefinedBitSize, "Bits are a not supported for binary serialization and should be undefined, skipping");

                BitStream bs = (BitStream)value;

                WriteAligned(stream, bs.streamBuffer, bs.Length);
            }
        }

        private partial class ArraySegmentSerializer : Serializer
        {
            public override void Write(BitStream stream, object value, int bits)
            {
                // Unwraps ArraySegment layers down to the element type: ArraySegment<int> gives
                // int.
                Type GetRuntimeType(Type t)
                {
                    if (t.IsArraySegment())
                        return GetRuntimeType(t.GenericTypeArguments[0]);
                    
                    return t;
                }

                Type type = value.GetType();
                Type runtimeType = GetRuntimeType(type);

                Logger.Assert(type.IsArraySegment());

                // Count, Offset and Array are read through reflection, because the value arrives
                // as object and its element type is known only at run time.
                int arrayLength = (int)type.GetProperty(nameof(ArraySegment<sbyte>.Count)).GetValue(value);
                int arrayOffset = (int)type.GetProperty(nameof(ArraySegment<sbyte>.Offset)).GetValue(value);
                Array array = (Array)type.GetProperty(nameof(ArraySegment<sbyte>.Array)).GetValue(value);

                // A 32-bit count, then the elements from Offset. For example, Offset 2 and Count 3
                // write indices 2, 3 and 4, each with the element type.
                stream.Write(arrayLength, sizeof(int) * bitsPerByte);

                for (int i = 0; i < arrayLength; i++)
                {
                    stream.Write(array.GetValue(arrayOffset + i), runtimeType);
                }
            }
        }

        private partial class ArraySerializer : Serializer
        {
            /// <summary>
            /// A 32-bit length, then each element with the array's element type. GetValue(int)
            /// needs a one-dimensional array, and a null element makes Write throw.
            /// </summary>
            public override void Write(BitStream stream, object value, int bits)
            {
                Type type = value.GetType();
                Type elementsType = type.GetElementType();
                Array array = value as Array;

                stream.Write(array.Length, sizeof(int) * bitsPerByte);

                for (int i = 0; i < array.Length; ++i)
                {
                    stream.Write(array.GetValue(i), elementsType);
                }
            }
        }

        private partial class ListSerializer : Serializer
        {
            /// <summary>
            /// Count and the indexer Item are read through reflection. A 32-bit count precedes the
            /// elements, and each is written with the list's type argument, in index order.
            /// </summary>
            public override void Write(BitStream stream, object value, int bits)
            {
                Type type = value.GetType();
                Logger.Assert(type.IsGenericList());
                Type elementType = type.GenericTypeArguments[0];
                MethodInfo getCountMethod = type.GetProperty(nameof(List<sbyte>.Count)).GetGetMethod();
                MethodInfo getItemMethod = type.GetProperty("Item").GetGetMethod();
                int count = (int)getCountMethod.Invoke(value, null);
                object[] param = new object[1];

                stream.Write(count, IntSerializer.IntBitSize);

                for (int i = 0; i < count; ++i)
                {
                    param[0] = i;
                    stream.Write(getItemMethod.Invoke(value, param), elementType);
                }
            }
        }

        private partial class LinkedListSerializer : Serializer
        {
            /// <summary>
            /// A 32-bit count, then the elements from first to last, each with the type argument.
            /// </summary>
            public override void Write(BitStream stream, object value, int bits)
            {
                Type type = value.GetType();
                Logger.Assert(type.IsGenericLinkedList());
                Type elementType = type.GenericTypeArguments[0];
                MethodInfo getCountMethod = type.GetProperty(nameof(List<sbyte>.Count)).GetGetMethod();
                int count = (int)getCountMethod.Invoke(value, null);

                // Currently we limit the elements count to int32.
                stream.Write(count, IntSerializer.IntBitSize);

                foreach (object element in (IEnumerable)value)
                {
                    stream.Write(element, elementType);
                }
            }
        }

        private partial class DictionarySerializer : Serializer
        {
            public override bool SupportsDeltaSynchronization => true;

            /// <summary>
            /// The output starts with a 1-bit flag. The flag is true only when both the current and
            /// the previous entry counts are zero, and then a 32-bit zero count follows. Otherwise
            /// a full 32-bit count and all entries follow.
            /// </summary>
            public override void WriteDelta(BitStream stream, object value, ISerializationContext context, int bits)
            {
                var dictionary = value as IDictionary;

                Type type = value.GetType();
                Logger.Assert(type.IsGenericDictionary());
                var keyValueTypes = type.GenericTypeArguments;
                var keysType = keyValueTypes[0];
                var valuesType = keyValueTypes[1];
                var elementsSameType = keysType == valuesType;
                // The previous entries and the change list came from another product's delta
                // synchronizer; without it there are no previous entries.
                IDictionary previousDictionary = null;

                int previousCount = previousDictionary == null ? 0 : previousDictionary.Count;
                int count = dictionary.Count;
                int sum = previousCount + count;

                var reset = sum == 0;

                // This is Write(object) on a bool, so the flag is a single bit.
                stream.Write(reset);
                if (reset)
                {
                    stream.Write(count, IntSerializer.IntBitSize);
                    Utils.ForEach(dictionary, x => WriteDictionaryElement(stream, dictionary, elementsSameType, x));
                }
                else
                {
                    stream.Write(count, IntSerializer.IntBitSize);
                    Utils.ForEach(dictionary, x => WriteDictionaryElement(stream, dictionary, elementsSameType, x));
                }
            }

            /// <summary>
            /// A 32-bit count, then each entry as WriteDictionaryElement writes it, using each item
            /// that Utils.ForEach yields as a key.
            /// </summary>
            public override void Write(BitStream stream, object value, int bits)
            {
                IDictionary dictionary = value as IDictionary;

                Type type = value.GetType();
                Logger.Assert(type.IsGenericDictionary());
                var keyValueTypes = type.GenericTypeArguments;
                var keysType = keyValueTypes[0];
                var valuesType = keyValueTypes[1];
                var elementsSameType = keysType == valuesType;

                stream.Write(dictionary.Count, IntSerializer.IntBitSize);
                Utils.ForEach(dictionary, x => WriteDictionaryElement(stream, dictionary, elementsSameType, x));
            }

            /// <summary>
            /// The value is written before the key, each by its runtime type, whether or not the key
            /// and value types differ.
            /// </summary>
            private static void WriteDictionaryElement(BitStream stream, System.Collections.IDictionary dictionary, bool elementsSameType, object key)
            {
                // A null value cannot be written, because GetType is called on it.
                object value = dictionary.Get(key);

                if (elementsSameType)
                {
                    stream.Write(value, value.GetType());
                    stream.Write(key, key.GetType());
                }
                else
                {
                    stream.Write(value, value.GetType());
                    stream.Write(key, key.GetType());
                }
            }
        }

        private partial class SetSerializer : Serializer
        {
            public override bool SupportsDeltaSynchronization => true;

            public override void Write(BitStream stream, object value, int bits)
            {
                // Writes the elements only, each at its runtime type, with no count before them.
                Utils.ForEach(value as Ixtarex.Collections.ISet, x => stream.Write(x));
            }

            /// <summary>
            /// Writes the same element sequence as Write, whether or not the delta stream's cache
            /// holds an entry for the value's type.
            /// </summary>
            public override void WriteDelta(BitStream stream, object value, ISerializationContext serializationContext, int bits)
            {
                var set = value as Ixtarex.Collections.ISet;
                var previousSet = serializationContext.Bitstream.ResolvedSerializersCache.ContainsKey(value.GetType()) ? serializationContext.Bitstream.ResolvedSerializersCache[value.GetType()] : null;

                if (previousSet != null)
                {
                    Utils.ForEach(set, x => stream.Write(x));
                }
                else
                {
                    Utils.ForEach(set, x => stream.Write(x));
                }
            }
        }

        private partial class SerializableCollectionSerializer : Serializer
        {
            public override bool SupportsDeltaSynchronization => true;

            /// <summary>
            /// The stream being written to: its context writes the elements.
            /// </summary>
            private BitStream target;

            /// <summary>
            /// The collection's byte form (ToByteArray) goes out whole through the base fallback.
            /// </summary>
            public override void Write(BitStream stream, object value, int bits)
            {
                // ToByteArray reads target, so target must be set before the base Write calls it.
                // The serializer is cached per context, so each call overwrites the field.
                target = stream;
                // DefaultBitSize is undefinedBitSize here, so the base Write copies the whole byte
                // form.
                base.Write(stream, value, bits);
            }

            /// <summary>
            /// A 32-bit count, then the elements with the collection's element type, written in the
            /// target stream's context.
            /// </summary>
            protected override byte[] ToByteArray(object value)
            {
                // The elements are collected first so their count can be written before them; a
                // null element makes Write throw.
                var elements = ((IEnumerable)value).Cast<object>().ToList();
                Type elementType = ElementType(value.GetType());
                // The inner stream shares target's context, so element serializers come from the
                // same cache and custom table.
                var bytes = new BitStream(target.context);
                bytes.OpenStream();
                bytes.Write(elements.Count, IntSerializer.IntBitSize);
                foreach (var element in elements)
                    bytes.Write(element, elementType);
                // ToByteArray rounds up to whole bytes with zero spare bits, so the base Write
                // copies a multiple of 8 bits and its alignment check passes.
                return bytes.ToByteArray();
            }

            /// <summary>
            /// T of a collection of T, KeyValuePair&lt;TKey, TValue&gt; of a dictionary.
            /// </summary>
            internal static Type ElementType(Type collectionType)
            {
                // Dictionary<string, int> gives KeyValuePair<string, int>, and List<int> gives
                // int. A non-generic type has no arguments, so arguments[0] throws.
                var arguments = collectionType.GetGenericArguments();
                return arguments.Length == 2 ? typeof(KeyValuePair<,>).MakeGenericType(arguments) : arguments[0];
            }

            public override void WriteDelta(BitStream stream, object value, ISerializationContext serializationContext, int bits)
            {
                Write(stream, value, bits);
            }
        }

        private partial class HashSetSerializer : Serializer
        {
            public override void Write(BitStream stream, object value, int bits)
            {
                Type type = value.GetType();
                Logger.Assert(type.IsGenericHashSet());
                Type elementsType = type.GetGenericArguments()[0];
                // A 32-bit count precedes the elements; each is written with the set's element type.
                stream.Write((int)type.GetProperty("Count").GetValue(value), IntSerializer.IntBitSize);
                Utils.ForEach(value as IEnumerable, x => stream.Write(x, elementsType));
            }
        }

        private partial class KeyValuePairSerializer : Serializer
        {
            public override void Write(BitStream stream, object value, int bits)
            {
                // Members are found by reflection on every call and are not cached, unlike in
                // ObjectSerializer.
                var serializableProperties = value.GetType()
                    .GetFieldsAndPropertiesInfo()
                    .Filter(x => Utils.IsFieldOrPropertySerializable(value.GetType(), x))
                    .Filter(x => !x.Ignored);

                foreach (FieldOrPropertyInfo info in serializableProperties)
                {
                    int propertyLength = bits; // takes the entire struct.                    
                    stream.Write(info.GetValue(value), info.Type, propertyLength);
                }
            }
        }

        private partial class TypeSerializer : Serializer
        {
            private void Write(BitStream stream, TypeID typeID)
            {
                // StaticID, then InstanceID, each at its runtime type's width.
                stream.Write(typeID.StaticID);
                stream.Write(typeID.InstanceID);
            }

            public override void Write(BitStream stream, object value, int bits)
            {
                Type type = value as Type;
                // Needs a stream with a context, whose World provides the ids.
                TypeID typeID = type.GetTypeID(stream.context.World);

                Write(stream, typeID);
            }
        }

        private partial class DateTimeSerializer : Serializer
        {
            public override void Write(BitStream stream, object value, int bits)
            {
                DateTime dateTime = (DateTime)value;
                // 64-bit ticks, then 2 bits of Kind; the three DateTimeKind values 0, 1 and 2 fit
                // in 2 bits.
                stream.Write(dateTime.Ticks, 64);
                stream.Write((int)dateTime.Kind, 2);
            }
        }

        private partial class TimespanSerializer : Serializer
        {
            public override void Write(BitStream stream, object value, int bits)
            {
                stream.Write(((TimeSpan)value).Ticks, 64);
            }
        }

        private partial class DateTimeOffsetSerializer : Serializer
        {
            public override void Write(BitStream stream, object value, int bits)
            {
                // Only UtcTicks is written, so the instant is kept but the offset itself is not.
                stream.Write(((DateTimeOffset)value).UtcTicks, 64);
            }
        }

        private partial class UriSerializer : Serializer
        {
            public override void Write(BitStream stream, object value, int bits)
            {
                // The absolute form goes through StringSerializer. AbsoluteUri throws
                // InvalidOperationException for a relative Uri.
                stream.Write((value as Uri).AbsoluteUri);
            }
        }

        private partial class Vector3Serializer : Serializer
        {
            public override void Write(BitStream stream, object value, int bits)
            {
                var data  = ((Vector3)value);

                // X, Y and Z in that order at 32 bits each, 96 bits in all.
                stream.Write(data.X, sizeof(float) * bitsPerByte);
                stream.Write(data.Y, sizeof(float) * bitsPerByte);
                stream.Write(data.Z, sizeof(float) * bitsPerByte);
            }
        }

        private partial class StringSerializer : Serializer
        {
            public override void Write(BitStream stream, object value, int bits)
            {
                string str = value as string;
                // UTF-16 little-endian bytes. The prefix holds their bit count, not the character
                // count: "hello" is 10 bytes, so the prefix is 80.
                byte[] stringBinary = System.Text.Encoding.Unicode.GetBytes(str);
                int bytesBitCount = stringBinary.Length * bitsPerByte;
                stream.Write(bytesBitCount, sizeof(int) * bitsPerByte);
                // The bytes follow with no terminator; an empty string writes only the zero
                // prefix.
                stream.WritePaddedByteArray(stringBinary, bytesBitCount);
            }
        }

        private partial class TimeSerializer : Serializer
        {
            public override void Write(BitStream stream, object value, int bits)
            {
                Time time = (Time)value;
                // Milliseconds, as a 64-bit double.
                stream.WriteDouble(time.Milliseconds, 64);
            }
        }

        private partial class AngleSerializer : Serializer
        {
            public override void Write(BitStream stream, object value, int bits)
            {
                Angle angle = (Angle)value;
                // Degrees, as a 64-bit double.
                stream.WriteDouble(angle.Degrees, 64);
            }
        }

        private partial class QuaternionSerializer : Serializer
        {
            public override void Write(BitStream stream, object value, int bits)
            {
                Quaternion quaternion = (Quaternion)value;
                // X, Y, Z and W at 32 bits each, 128 bits in all.
                stream.WriteFloat(quaternion.X, 32);
                stream.WriteFloat(quaternion.Y, 32);
                stream.WriteFloat(quaternion.Z, 32);
                stream.WriteFloat(quaternion.W, 32);
            }
        }

        public partial class ObjectSerializer : Serializer
        {
            //Type serialization is expensive, we cache the result after the first visit.
            private static Dictionary<Type, List<FieldOrPropertyInfo>> serializablePropertiesCache = new Dictionary<Type, List<FieldOrPropertyInfo>>();

            public class NoConstructorException : Exception
            {
                private Type Type;

                public NoConstructorException(string message = null, Type type = null, Exception innerException = null) : 
                    base(message, innerException)
                {
                    Type = type;
                }
            }

            /// <summary>
            /// Writes the runtime type's serializable, non-ignored members in the order
            /// GetFieldsAndPropertiesInfo returns them, building that list once per type for the
            /// whole process. Each member is written with its declared type, so that type picks its
            /// serializer. A null member value makes Write throw.
            /// </summary>
            public override void Write(BitStream stream, object value, int bits)
            {
                Type type = value.GetType();
                List<FieldOrPropertyInfo> serializableProperties;
                if (serializablePropertiesCache.ContainsKey(type))
                {
                    serializableProperties = serializablePropertiesCache[type];
                }
                else
                {
                    serializableProperties = type.GetFieldsAndPropertiesInfo()
                        .Where(x => Utils.IsFieldOrPropertySerializable(value.GetType(), x))
                        .Where(x => x.Ignored == false).ToList();
                    serializablePropertiesCache.Add(type, serializableProperties);
                }

                foreach (FieldOrPropertyInfo info in serializablePropertiesCache[type])
                {
                    // A member's own Length wins; otherwise the caller's bits apply. Length 12
                    // writes 12 bits whatever bits is, and undefinedBitSize on both sides leaves
                    // the member type's own width.
                    int propertyLength = info.Length == undefinedBitSize ? bits : info.Length;
                    stream.Write(info.GetValue(value), info.Type, propertyLength);
                }
            }
        }

        public partial class UnresolvedGameObjectSerializer : Serializer
        {
            public override void Write(BitStream stream, object value, int bits)
            {
                var unresolved = value as Ixtarex.Engine.GameObject.Unresolved;

                // A leading bit tells which form follows: false for the assembly and class names
                // as strings, true for the resolved type's ids.
                if(unresolved.Type == null)
                {
                    stream.Write(false);
                    stream.Write(unresolved.AssemblyName);
                    stream.Write(unresolved.ClassName);
                }
                else
                {
                    stream.Write(true);
                    // With no context or no World the table is null, and Write(Type, TypeTable)
                    // numbers the type in a new table of its own.
                    stream.Write(unresolved.Type, stream.context?.World?.MetaInfo.Types);
                }
            }
        }

        public partial class UnresolvedComponentSerializer : Serializer
        {
            public override void Write(BitStream stream, object value, int bits)
            {
                var unresolved = value as Ixtarex.Engine.Component.Unresolved;

                // Same format as the game object form: a flag bit, then the names or the type ids.
                if (unresolved.Type == null)
                {
                    stream.Write(false);
                    stream.Write(unresolved.AssemblyName);
                    stream.Write(unresolved.ClassName);
                }
                else
                {
                    stream.Write(true);
                    stream.Write(unresolved.Type, stream.context?.World?.MetaInfo.Types);
                }
            }
        }

        /// <summary>
        /// A reference to an object: the id, then the path ("" when the object is named by id), then its network id in
        /// the world's synchronization (0 when it is not synchronized).
        /// </summary>
        public partial class GameObjectReferenceSerializer : Serializer
        {
            public override void Write(BitStream stream, object value, int bits)
            {
                var unresolved = (UnresolvedGameObject)value;
                stream.Write(unresolved.Id, IntSerializer.IntBitSize);
                stream.Write(unresolved.Path ?? string.Empty);
                // A null context, World or Synchronization also gives 0, and in that case Resolve
                // is not called.
                stream.Write(stream.context?.World?.Synchronization?.NetworkIdOf(unresolved.Resolve()) ?? 0, IntSerializer.IntBitSize);
            }
        }

        /// <summary>
        /// A reference to a component: the owner, then the component's type and id.
        /// </summary>
        public partial class ComponentReferenceSerializer : Serializer
        {
            public override void Write(BitStream stream, object value, int bits)
            {
                var unresolved = (UnresolvedComponent)value;
                // Declared types are passed so that ResolveSerializer picks the reference
                // serializer for the owner and TypeSerializer for the component type;
                // TypeSerializer needs a context World.
                stream.Write(unresolved.Owner, typeof(UnresolvedGameObject));
                stream.Write(unresolved.ComponentType, typeof(Type));
                stream.Write(unresolved.Id, IntSerializer.IntBitSize);
            }
        }

        public partial class WorldSerializer : Serializer
        {
            /// <summary>
            /// Writes no bits, so a World value takes no space in the stream.
            /// </summary>
            public override void Write(BitStream stream, object value, int bits)
            {
                //Do nothing
                return;
            }
        }

        public partial class RPCSerializer : Serializer
        {
            public override void Write(BitStream stream, object value, int bits)
            {
                var rpc = value as Ixtarex.Engine.RPC;

                // Player and play ids at 32 bits each; the indices, the count and the parameter
                // data follow at their runtime types' own widths.
                stream.Write(rpc.PlayerID, IntSerializer.IntBitSize);
                stream.Write(rpc.PlayID, IntSerializer.IntBitSize);
                stream.Write(rpc.ComponentIndex);
                stream.Write(rpc.FunctionIndex);
                stream.Write(rpc.ParametersCount);
                stream.Write(rpc.ParametersBinary);
            }
        }

        public partial class RemoteRequestResponseSerializer : Serializer
        {
            public override void Write(BitStream stream, object value, int bits)
            {
                var rrr = value as Ixtarex.Engine.RemoteRequest;
                // The request id at its runtime type's width, the player and play ids at 32 bits
                // each, then the payload.
                stream.Write(rrr.RequestID);
                stream.Write(rrr.PlayerID, IntSerializer.IntBitSize);
                stream.Write(rrr.PlayID, IntSerializer.IntBitSize);
                stream.Write(rrr.Bytes);
            }
        }

        /// <summary>
        /// A request's response, the argument of SynchronizationComponent.SendResponse.
        /// </summary>
        public partial class ResponseSerializer : Serializer
        {
            public override void Write(BitStream stream, object value, int bits)
            {
                var response = (RemoteRequestContext.Response)value;
                // Request id, result, then the value behind a bit that tells whether there is one.
                stream.Write(response.Id);
                // Id and Result are written at their runtime types' own widths.
                stream.Write(response.Result);
                stream.WriteBool(response.Value != null);
                if (response.Value != null)
                {
                    // The value's runtime Type is written ahead of it through TypeSerializer,
                    // which needs a context World.
                    stream.Write(response.Value.GetType(), typeof(Type));
                    stream.Write(response.Value);
                }
            }
        }

        public partial class FrameSerializer : Serializer
        {
            public override void Write(BitStream stream, object value, int bits)
            {
                var frame = (value as CommanderComponent.Frame);
                // Frame id first, then its commands.
                stream.Write(frame.FrameId, IntSerializer.IntBitSize);
                // Written as List<RPC>, so ListSerializer writes a 32-bit count and then each
                // command typed as RPC, which resolves to RPCSerializer unless a custom serializer
                // is registered.
                stream.Write(frame.Commands.ToList(), typeof(List<RPC>));
            }
        }
        
        public partial class ServerDataSerializer : Serializer
        {
            public override void Write(BitStream stream, object value, int bits)
            {
                var serverData = (value as Ixtarex.Engine.ServerData);
                // The Binary member goes through the same routing as any value, by its runtime
                // type.
                stream.Write(serverData.Binary);
            }
        }

        public partial class JsonSerializer : Serializer
        {
            public override void Write(BitStream stream, object value, int bits)
            {
                var json = (value as Newtonsoft.Json.Linq.JToken);
                // Compact JSON text, written as a string: a 32-bit bit count, then the UTF-16
                // bytes.
                stream.Write(json.ToString(Newtonsoft.Json.Formatting.None));
            }
        }

        public partial class CancellationTokenSerializer : Serializer
        {
            /// <summary>
            /// Writes no bits for a token.
            /// </summary>
            public override void Write(BitStream stream, object value, int bits)
            {
                //Do nothing
                return;
            }
        }

        public partial class CredentialSerializer : Serializer
        {
            /// <summary>
            /// Writes no bits, so no part of a credential reaches the stream.
            /// </summary>
            public override void Write(BitStream stream, object value, int bits)
            {
                //Do nothing
                return;
            }
        }
    }
}
