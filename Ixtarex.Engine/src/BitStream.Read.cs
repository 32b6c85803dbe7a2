/*
 * Reads values back from a BitStream. PeekBits and SkipMSB give a raw least-significant-first bit
 * read, ReadRaw joins the two, and the typed readers narrow or sign-extend its result. Read(Type)
 * picks, in order, a custom serializer from the context, a primitive reader, the enum serializer,
 * or the serializer resolved for the type. The partial Read overrides below decode collections,
 * references, RPCs and engine types member by member, in a fixed order. Several readers take the
 * world and type table from the stream's context and fall back to null or zero when the context is
 * missing.
 */
namespace Ixtarex.Engine
{
    using System;
    using System.Linq;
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
            // More than 64 bits would not fit the result. The Length check also refuses a read
            // that ends past the written bits, such as 8 bits at Position 60 of a 64-bit stream.
            if (bits > sizeof(ulong) * bitsPerByte || Position + bits > Length)
                throw new BitStreamException($"Cannot read {bits} bits at {Position}: the stream holds {Length}.");

            ulong result = 0;
            // With bits of zero the loop does nothing and the result is 0.
            for (int i = 0; i < bits; i++)
            {
                // Bit n lives in byte n/8 at bit n%8, counted from the least significant; bit 10
                // is bit 2 of byte 1, and it lands at bit i of the result.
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
            // Bounded like PeekBits, so Position never passes Length.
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
                // The enum value is widened to a 64-bit integer, and its bytes go to
                // WritePrimitive with the width Width picks.
                WritePrimitive(stream, BitConverter.GetBytes(Convert.ToInt64(value)), Width(value.GetType(), bits));
            }

            public override object Read(BitStream stream, Type type, int bits)
            {
                // The raw, unsigned bits are turned back into the enum. The width must equal the
                // one Write used, or every later read falls out of step.
                return Enum.ToObject(type, stream.ReadRaw(Width(type, bits)));
            }

            static int Width(Type type, int bits)
            {
                // undefinedBitSize means the natural width: an enum over byte takes 8 bits, one
                // over int takes 32.
                return bits == undefinedBitSize ? Marshal.SizeOf(Enum.GetUnderlyingType(type)) * bitsPerByte : bits;
            }
        }

        /// <summary>
        /// bits bits at Position, least significant first, and Position moves past them.
        /// </summary>
        private ulong ReadRaw(int bits)
        {
            // Peeking before skipping means a failed range check throws before Position moves.
            ulong value = PeekBits((ushort)bits);
            SkipMSB((ushort)bits);
            return value;
        }

        /// <summary>
        /// bits bits written from a signed value: the highest of them is its sign, so a packed
        /// negative value reads back negative.
        /// </summary>
        private long ReadSigned(int bits)
        {
            // Example: bits 4 with raw 1110 (14) gives unused 60. The left shift puts bit 3 at bit
            // 63, and the arithmetic right shift of the long brings back -2.
            int unused = sizeof(ulong) * bitsPerByte - bits;
            return (long)(ReadRaw(bits) << unused) >> unused;
        }

        /// <summary>
        /// Any nonzero bits read as true.
        /// </summary>
        public bool ReadBool(int bits = BoolSerializer.BitSize) => ReadRaw(bits) != 0;
        public char ReadChar(int bits = CharSerializer.BitSize) => (char)ReadRaw(bits);
        /// <summary>
        /// The unsigned readers cast the raw bits down, keeping the low bits.
        /// </summary>
        public byte ReadByte(int bits = ByteSerializer.BitSize) => (byte)ReadRaw(bits);
        public ushort ReadUShort(int bits = UShortSerializer.BitSize) => (ushort)ReadRaw(bits);
        public uint ReadUInt(int bits = UIntSerializer.BitSize) => (uint)ReadRaw(bits);
        public ulong ReadULong(int bits = ULongSerializer.ULongBitSize) => ReadRaw(bits);
        /// <summary>
        /// The signed readers sign-extend from the highest bit read before narrowing.
        /// </summary>
        public short ReadShort(int bits = ShortSerializer.ShortBitSize) => (short)ReadSigned(bits);
        public int ReadInt(int bits = IntSerializer.IntBitSize) => (int)ReadSigned(bits);
        public long ReadLong(int bits = LongSerializer.LongBitSize) => ReadSigned(bits);
        /// <summary>
        /// The float and double readers reinterpret the raw bits as IEEE bits rather than
        /// converting the integer value.
        /// </summary>
        public float ReadFloat(int bits = FloatSerializer.FloatBitSize) => BitConverter.Int32BitsToSingle((int)ReadRaw(bits));
        public double ReadDouble(int bits = DoubleSerializer.DoubleBitSize) => BitConverter.Int64BitsToDouble((long)ReadRaw(bits));

        /// <summary>
        /// A type as Write(type, types) wrote it.
        /// </summary>
        public Type ReadType(WorldMetaInfo.TypeTable types)
        {
            // The static id comes first, then the instance id.
            int staticID = ReadInt();
            int instanceID = ReadInt();
            // A null table is replaced by a new one before the lookup, and a null result throws,
            // so this never returns a null Type.
            return (types ?? new WorldMetaInfo.TypeTable()).GetType(staticID, instanceID)
                ?? throw new BitStreamException($"No type has the ids {staticID}/{instanceID}.");
        }

        public T Read<T>(int bits = undefinedBitSize)
        {
            return (T)Read(typeof(T), bits);
        }

        /// <summary>
        /// Reads a value of the given type as Write(value, type, bits) wrote it: the same custom
        /// serializer, primitive width, enum or object serializer.
        /// </summary>
        public object Read(Type type, int bits = undefinedBitSize)
        {
            // Custom serializers are looked up only for reference types and only when the stream
            // has a context. An entry whose serializer is null falls through to the built-in
            // cases.
            if (!type.IsValueType && context != null && context.CustomSerializers.TryGetValue(type, out Serializer serializer) && serializer != null)
                return serializer.Read(this, type, bits);

            // undefinedBitSize selects each primitive's default width, and any other value
            // overrides it; Read(typeof(int), 10) reads 10 bits and sign-extends them.
            bool undefined = bits == undefinedBitSize;
            if (type == typeof(bool)) return ReadBool(undefined ? BoolSerializer.BitSize : bits);
            if (type == typeof(char)) return ReadChar(undefined ? CharSerializer.BitSize : bits);
            if (type == typeof(byte)) return ReadByte(undefined ? ByteSerializer.BitSize : bits);
            if (type == typeof(ushort)) return ReadUShort(undefined ? UShortSerializer.BitSize : bits);
            if (type == typeof(uint)) return ReadUInt(undefined ? UIntSerializer.BitSize : bits);
            if (type == typeof(ulong)) return ReadULong(undefined ? ULongSerializer.ULongBitSize : bits);
            if (type == typeof(short)) return ReadShort(undefined ? ShortSerializer.ShortBitSize : bits);
            if (type == typeof(int)) return ReadInt(undefined ? IntSerializer.IntBitSize : bits);
            if (type == typeof(long)) return ReadLong(undefined ? LongSerializer.LongBitSize : bits);
            if (type == typeof(float)) return ReadFloat(undefined ? FloatSerializer.FloatBitSize : bits);
            if (type == typeof(double)) return ReadDouble(undefined ? DoubleSerializer.DoubleBitSize : bits);
            // Enums are checked after the primitives, so only other types reach ResolveSerializer.
            if (type.IsEnum) return EnumsSerializer.Read(this, type, bits);

            // Every other type (arrays, collections, engine types and plain objects) uses the
            // serializer ResolveSerializer picks for it.
            return ResolveSerializer(type).Read(this, type, bits);
        }

        private byte[] ReadBytes(int count)
        {
            // Each byte takes 8 bits from Position, with no alignment to a byte boundary.
            var bytes = new byte[count];
            for (int i = 0; i < count; i++)
                bytes[i] = ReadByte();
            return bytes;
        }

        private partial class BinarySerializer
        {
            /// <summary>
            /// Nothing tells where the written stream ends, so a BitStream value takes the rest of the stream.
            /// </summary>
            public override object Read(BitStream stream, Type type, int bits)
            {
                var result = new BitStream();
                result.OpenStream();
                while (stream.Position < stream.Length)
                {
                    // Chunks are at most 8 bits: with 13 bits left, a chunk of 8 and then one of 5
                    // are copied, each placed at the result's current Length.
                    int chunk = System.Math.Min(bitsPerByte, stream.Length - stream.Position);
                    result.WriteBits(new[] { (byte)stream.ReadRaw(chunk) }, chunk, result.Length);
                }
                return result;
            }
        }

        private partial class ArraySegmentSerializer
        {
            public override object Read(BitStream stream, Type type, int bits)
            {
                // ArraySegment's constructor that takes an array covers all of it, so the segment
                // has offset 0 and a count equal to the number of elements read.
                Type elementType = type.GenericTypeArguments[0];
                var array = ReadElements(stream, elementType);
                return Activator.CreateInstance(type, array);
            }
        }

        /// <summary>
        /// A 32-bit count, then that many elements of the element type.
        /// </summary>
        private static Array ReadElements(BitStream stream, Type elementType)
        {
            // A negative count makes Array.CreateInstance throw, and zero gives an empty array.
            // Each element is read with its declared type at its default width.
            int count = stream.ReadInt();
            var array = Array.CreateInstance(elementType, count);
            for (int i = 0; i < count; i++)
                array.SetValue(stream.Read(elementType), i);
            return array;
        }

        private partial class ArraySerializer
        {
            public override object Read(BitStream stream, Type type, int bits)
            {
                return ReadElements(stream, type.GetElementType());
            }
        }

        private partial class ListSerializer
        {
            public override object Read(BitStream stream, Type type, int bits)
            {
                // The element array goes to the collection's constructor that takes an IEnumerable
                // of the element type, so read order is kept.
                return Activator.CreateInstance(type, ReadElements(stream, type.GenericTypeArguments[0]));
            }
        }

        private partial class LinkedListSerializer
        {
            public override object Read(BitStream stream, Type type, int bits)
            {
                // Elements are linked in read order.
                return Activator.CreateInstance(type, ReadElements(stream, type.GenericTypeArguments[0]));
            }
        }

        private partial class HashSetSerializer
        {
            public override object Read(BitStream stream, Type type, int bits)
            {
                // A HashSet built this way keeps one of any duplicate elements.
                return Activator.CreateInstance(type, ReadElements(stream, type.GenericTypeArguments[0]));
            }
        }

        private partial class DictionarySerializer
        {
            /// <summary>
            /// Value then key, each with its declared type.
            /// </summary>
            public override object Read(BitStream stream, Type type, int bits)
            {
                var dictionary = (System.Collections.IDictionary)Activator.CreateInstance(type);
                var arguments = type.GenericTypeArguments;
                // A 32-bit count comes first; a duplicate key makes IDictionary.Add throw.
                int count = stream.ReadInt();
                for (int i = 0; i < count; i++)
                {
                    object value = stream.Read(arguments[1]);
                    object key = stream.Read(arguments[0]);
                    dictionary.Add(key, value);
                }
                return dictionary;
            }
        }

        private partial class SerializableCollectionSerializer
        {
            /// <summary>
            /// The collection is made empty and filled through SerializeFromList; the zero bits that
            /// fill its byte form's last byte are read past.
            /// </summary>
            public override object Read(BitStream stream, Type type, int bits)
            {
                int start = stream.Position;
                var elements = ReadElements(stream, ElementType(type));
                // Pads to the next byte of the bits consumed since start: 37 bits gives (8 - 5) %
                // 8 = 3 to skip, and 40 bits gives (8 - 0) % 8 = 0.
                stream.SkipMSB((ushort)((bitsPerByte - (stream.Position - start) % bitsPerByte) % bitsPerByte));
                // The collection is created only after its elements are read, through its
                // parameterless constructor.
                var collection = (ISerializableCollection)Activator.CreateInstance(type);
                collection.SerializeFromList(elements.Cast<object>().ToList());
                return collection;
            }
        }

        private partial class KeyValuePairSerializer
        {
            public override object Read(BitStream stream, Type type, int bits)
            {
                // The same bits value applies to both key and value.
                object key = stream.Read(type.GenericTypeArguments[0], bits);
                object value = stream.Read(type.GenericTypeArguments[1], bits);
                return Activator.CreateInstance(type, key, value);
            }
        }

        private partial class TypeSerializer
        {
            /// <summary>
            /// The type of the StaticID and InstanceID in the world's type table.
            /// </summary>
            public override object Read(BitStream stream, Type type, int bits)
            {
                // The type is looked up in the world's type table, so this reader needs a context
                // with a world.
                return stream.ReadType(stream.context.World.MetaInfo.Types);
            }
        }

        private partial class DateTimeSerializer
        {
            public override object Read(BitStream stream, Type type, int bits)
            {
                // 64 bits of ticks come first, then 2 bits for the kind, which is enough for each
                // DateTimeKind value from 0 to 2.
                long ticks = stream.ReadLong(64);
                return new DateTime(ticks, (DateTimeKind)stream.ReadUInt(2));
            }
        }

        private partial class TimespanSerializer
        {
            public override object Read(BitStream stream, Type type, int bits) => new TimeSpan(stream.ReadLong(64));
        }

        private partial class DateTimeOffsetSerializer
        {
            /// <summary>
            /// Only ticks are read, and the offset is fixed at zero.
            /// </summary>
            public override object Read(BitStream stream, Type type, int bits) => new DateTimeOffset(stream.ReadLong(64), TimeSpan.Zero);
        }

        private partial class UriSerializer
        {
            public override object Read(BitStream stream, Type type, int bits) => new Uri(stream.Read<string>());
        }

        private partial class Vector3Serializer
        {
            public override object Read(BitStream stream, Type type, int bits)
            {
                // Separate declarators are initialized left to right, so X, Y and then Z are read
                // in stream order.
                float x = stream.ReadFloat(), y = stream.ReadFloat(), z = stream.ReadFloat();
                return new Vector3(x, y, z);
            }
        }

        private partial class StringSerializer
        {
            /// <summary>
            /// The bit count of the UTF-16 bytes, then the bytes.
            /// </summary>
            public override object Read(BitStream stream, Type type, int bits)
            {
                // The prefix counts bits, not bytes or characters: "ab" is 4 UTF-16 bytes, so 32
                // comes first.
                int bitCount = stream.ReadInt();
                return System.Text.Encoding.Unicode.GetString(stream.ReadBytes(bitCount / bitsPerByte));
            }
        }

        private partial class TimeSerializer
        {
            /// <summary>
            /// The stored double is a thousand times the Time value: 1500 reads as Time(1.5).
            /// </summary>
            public override object Read(BitStream stream, Type type, int bits) => new Time((float)(stream.ReadDouble(64) / 1000));
        }

        private partial class AngleSerializer
        {
            /// <summary>
            /// The angle is stored as a double in degrees and narrowed to float.
            /// </summary>
            public override object Read(BitStream stream, Type type, int bits) => Angle.FromDegrees((float)stream.ReadDouble(64));
        }

        private partial class QuaternionSerializer
        {
            public override object Read(BitStream stream, Type type, int bits)
            {
                // Object initializer assignments run in the written order, so the components are
                // read X, Y, Z, W, each as 32 bits.
                return new Quaternion { X = stream.ReadFloat(32), Y = stream.ReadFloat(32), Z = stream.ReadFloat(32), W = stream.ReadFloat(32) };
            }
        }

        public partial class ObjectSerializer
        {
            /// <summary>
            /// A new instance from the parameterless constructor, then each member as Write wrote it.
            /// </summary>
            public override object Read(BitStream stream, Type type, int bits)
            {
                object value;
                try
                {
                    // Only a parameterless constructor is used; a type without one gets a
                    // NoConstructorException carrying the type and the original exception.
                    value = Activator.CreateInstance(type);
                }
                catch (MissingMethodException e)
                {
                    throw new NoConstructorException($"{type.FullName} has no parameterless constructor", type, e);
                }

                // Only members that Utils marks serializable for this type, and that are not
                // ignored, are read, in the order GetFieldsAndPropertiesInfo gives them.
                foreach (var info in type.GetFieldsAndPropertiesInfo().Where(x => Utils.IsFieldOrPropertySerializable(type, x)).Where(x => x.Ignored == false))
                {
                    // A member's own Length wins; otherwise the width passed in for the whole
                    // object applies to that member.
                    int propertyLength = info.Length == undefinedBitSize ? bits : info.Length;
                    // A read-only member (a struct's that has no other) is read past.
                    object member = stream.Read(info.Type, propertyLength);
                    // The value has already been read even when it cannot be set, so every later
                    // member starts at the right bit position.
                    if (info.Settable)
                        info.SetValue(value, member);
                }
                return value;
            }
        }

        public partial class UnresolvedGameObjectSerializer
        {
            /// <summary>
            /// The object's class: its type, else its names.
            /// </summary>
            public override object Read(BitStream stream, Type type, int bits)
            {
                var unresolved = (GameObject.Unresolved)Activator.CreateInstance(type);
                // A presence bit picks the form: true means a type given by ids, false means an
                // assembly name then a class name. Without a context, the type lookup runs against
                // a new table.
                if (stream.ReadBool())
                    unresolved.Type = stream.ReadType(stream.context?.World?.MetaInfo.Types);
                else
                {
                    unresolved.AssemblyName = stream.Read<string>();
                    unresolved.ClassName = stream.Read<string>();
                }
                return unresolved;
            }
        }

        public partial class UnresolvedComponentSerializer
        {
            /// <summary>
            /// The component's class: its type, else its names.
            /// </summary>
            public override object Read(BitStream stream, Type type, int bits)
            {
                var unresolved = (Component.Unresolved)Activator.CreateInstance(type);
                if (stream.ReadBool())
                    unresolved.Type = stream.ReadType(stream.context?.World?.MetaInfo.Types);
                else
                {
                    unresolved.AssemblyName = stream.Read<string>();
                    unresolved.ClassName = stream.Read<string>();
                }
                return unresolved;
            }
        }

        public partial class GameObjectReferenceSerializer
        {
            public override object Read(BitStream stream, Type type, int bits)
            {
                // Ids are this process's own; across the network a synchronized object is named by its network id (a
                // path may name several, such as the match's champions of one template), any other by its path, and by
                // its id only when it has none.
                int id = stream.ReadInt();
                string path = stream.Read<string>();
                // The id, path and network id are always read in this order, whichever of them
                // ends up naming the object.
                int networkId = stream.ReadInt();
                var world = stream.context?.World;
                // A network id of 0 skips the synchronization lookup, and an id with no object in
                // the reading world also falls back to the path or the id.
                GameObject synchronized = networkId != 0 ? world?.Synchronization?.GameObjectOf(networkId) : null;
                if (synchronized != null)
                    return new UnresolvedGameObject(synchronized);
                return string.IsNullOrEmpty(path) ? new UnresolvedGameObject(world, id) : new UnresolvedGameObject(world, path);
            }
        }

        public partial class ComponentReferenceSerializer
        {
            public override object Read(BitStream stream, Type type, int bits)
            {
                // The reference was made in the writer's world; read, it names the reader's world.
                var owner = stream.Read<UnresolvedGameObject>();
                // The component's class is read as a Type, through the type table of the context's
                // world.
                var componentType = stream.Read<Type>();
                stream.ReadInt();
                // Without a world, the world id passed on is 0.
                return new UnresolvedComponent(owner, componentType, stream.context?.World?.Id ?? 0);
            }
        }

        public partial class WorldSerializer
        {
            /// <summary>
            /// Nothing is read; the result is the reading context's world, or null without a
            /// context.
            /// </summary>
            public override object Read(BitStream stream, Type type, int bits) => stream.context?.World;
        }

        /// <summary>
        /// An argument or value written behind a presence bit, with its type.
        /// </summary>
        internal static object ReadTypedValue(BitStream stream)
        {
            // A false bit means null and nothing else follows. Otherwise the value's Type comes
            // first, so the reader knows how to decode the value.
            if (!stream.ReadBool())
                return null;
            return stream.Read(stream.Read<Type>());
        }

        public partial class RPCSerializer
        {
            public override object Read(BitStream stream, Type type, int bits)
            {
                int playerID = stream.ReadInt();
                int playID = stream.ReadInt();
                var component = stream.Read<UnresolvedComponent>();
                int methodId = stream.ReadInt();
                int count = stream.ReadInt();
                // The arguments arrive as a byte array and a count, which RPC.ReadParameters
                // decodes with the stream's context instead of reading them inline.
                var arguments = RPC.ReadParameters(stream.context, stream.Read<byte[]>(), count);
                return new RPC(methodId, component, arguments) { PlayerID = playerID, PlayID = playID };
            }
        }

        public partial class RemoteRequestResponseSerializer
        {
            public override object Read(BitStream stream, Type type, int bits)
            {
                // The concrete request class comes from the type passed in; its fields are read in
                // this fixed order.
                var request = (RemoteRequest)Activator.CreateInstance(type);
                request.RequestID = stream.ReadUInt();
                request.PlayerID = stream.ReadInt();
                request.PlayID = stream.ReadInt();
                request.Bytes = stream.Read<byte[]>();
                return request;
            }
        }

        public partial class ResponseSerializer
        {
            public override object Read(BitStream stream, Type type, int bits)
            {
                uint id = stream.ReadUInt();
                var result = stream.Read<RemoteRequestContext.Response.ResponseCode>();
                // The id is read first even though the constructor takes it last; the value is
                // null when its presence bit is false.
                return new RemoteRequestContext.Response(result, ReadTypedValue(stream), id);
            }
        }

        public partial class FrameSerializer
        {
            public override object Read(BitStream stream, Type type, int bits)
            {
                // The frame's int comes first and goes to its constructor. The commands follow as
                // a list and are queued in list order, so the first one read is the first
                // dequeued.
                var frame = (CommanderComponent.Frame)Activator.CreateInstance(type, stream.ReadInt());
                frame.Commands = new System.Collections.Generic.Queue<RPC>(stream.Read<System.Collections.Generic.List<RPC>>());
                return frame;
            }
        }

        public partial class ServerDataSerializer
        {
            /// <summary>
            /// A new entry of the reading world's cache holds the bytes.
            /// </summary>
            public override object Read(BitStream stream, Type type, int bits)
            {
                // The world is null when the stream has no context.
                var serverData = new ServerData(stream.context?.World);
                serverData.Binary = stream.Read<byte[]>();
                return serverData;
            }
        }

        public partial class JsonSerializer
        {
            /// <summary>
            /// The JSON arrives as a string and is parsed into a JToken.
            /// </summary>
            public override object Read(BitStream stream, Type type, int bits) => Newtonsoft.Json.Linq.JToken.Parse(stream.Read<string>());
        }

        public partial class CancellationTokenSerializer
        {
            /// <summary>
            /// Nothing is read, and every token comes back as None.
            /// </summary>
            public override object Read(BitStream stream, Type type, int bits) => System.Threading.CancellationToken.None;
        }

        public partial class CredentialSerializer
        {
            /// <summary>
            /// Credentials never enter the stream, so none comes back.
            /// </summary>
            public override object Read(BitStream stream, Type type, int bits) => null;
        }
    }
}
