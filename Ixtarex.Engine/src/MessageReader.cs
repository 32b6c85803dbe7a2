using Ixtarex.Collections;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Splits framed messages out of readBuffer. Each frame is a magic byte, a type byte, a 4-byte
    /// body length and then the body.
    /// </summary>
    public class MessageReader
    {
        public struct Message
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public Message(FormattedMessageType messageType, ArraySegment<byte> data)
            {
                MessageType = messageType;
                Data = data;
            }

            public FormattedMessageType MessageType { get; private set; }
            public ArraySegment<byte> Data { get; private set; }

            /// <summary>
            /// The data as the argument of a received-message event.
            /// </summary>
            public Util.ItemEventArgs<ArraySegment<byte>> Payload
            {
                get { return new Util.ItemEventArgs<ArraySegment<byte>>(Data); }
            }
        }

        /// <summary>
        /// Header layout: the magic byte at 0, the type at 1 and the length at 2 to 5, giving 6
        /// bytes in total.
        /// </summary>
        private const byte FormattedMessageMagicNumber = 0xbb;
        private const int FormattedMessageMagicNumberOffset = 0;
        private const int FormattedMessageMagicNumberSize = 1;

        private const int FormattedMessageTypeOffset = 1;
        private const int FormattedMessageTypeSize = 1;

        private const int FormattedMessageBodyLengthOffset = 2;
        private const int FormattedMessageBodyLengthSize = 4;

        private const int FormattedHeaderSize = 6;

        public enum FormattedMessageType : byte
        {
            Default = 0,
            Control = 1,
            Anubis = 2
        }

        public int MaxMessageSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Allocates a new empty buffer. Bytes already buffered are not carried over.
                readBuffer = new byte[value];
                offset = 0;
            }
        }

        private int offset;
        private byte[] readBuffer;
        private ITcpSocket socket;
        private int counter;

        /// <summary>
        /// Moves what the socket received into the read buffer, as much as the buffer holds;
        /// answers the byte count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Receive()
        {
            int count = System.Math.Min(socket.Available, readBuffer.Length - offset);
            if (count <= 0)
                return 0;
            count = socket.Receive(readBuffer, offset, count);
            offset += count;
            counter += count;
            return count;
        }

        /// <summary>
        /// One frame: the header (magic byte, type, body length in the host's byte order) then the
        /// body.
        /// </summary>
        public static byte[] Format(FormattedMessageType messageType, ArraySegment<byte> body)
        {
            var frame = new byte[FormattedHeaderSize + body.Count];
            frame[FormattedMessageMagicNumberOffset] = FormattedMessageMagicNumber;
            frame[FormattedMessageTypeOffset] = (byte)messageType;
            BitConverter.GetBytes(body.Count).CopyTo(frame, FormattedMessageBodyLengthOffset);
            if (body.Count > 0)
                Buffer.BlockCopy(body.Array, body.Offset, frame, FormattedHeaderSize, body.Count);
            return frame;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MessageReader(ITcpSocket socket)
        {
            // The default is 262144 bytes, so a body can be at most 262138 bytes.
            readBuffer = new byte[256 * 1024];
            this.socket = socket;
        }

        public IEnumerable<Message> Messages
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get 
            {
                // Buffer must have an entire FormattedHeader to successfully 
                // read the message.
                while (offset >= FormattedHeaderSize)
                {
                    // Search for the formatted type header from the beginning. Discard any data before the MagicNumber to re-synchronise the stream.
                    var syncOffset = Array.FindIndex(readBuffer, 0, offset, x => x == FormattedMessageMagicNumber);
                    if (syncOffset < 0)
                    {
                        syncOffset = offset;
                    }
                    // Bytes before the first magic byte are dropped so that the header starts at
                    // index 0.
                    if (syncOffset != 0)
                    {
                        Console.WriteLine($"MessageReader: out of sync.");
                        MessageBuffer.Discard(readBuffer, ref offset, syncOffset);
                        continue;
                    }

                    var messageType = (FormattedMessageType)readBuffer[FormattedMessageTypeOffset];
                    // BitConverter reads the length in the host's byte order.
                    var bodyLength = BitConverter.ToInt32(readBuffer, FormattedMessageBodyLengthOffset);

                    // A body length that cannot fit in the read buffer can never be completed; drop this magic number and re-synchronise.
                    if (bodyLength < 0 || bodyLength > readBuffer.Length - FormattedHeaderSize)
                    {
                        Console.WriteLine($"MessageReader: invalid body length.");
                        // Only the magic byte is dropped, so the next search resumes at the
                        // following 0xbb.
                        MessageBuffer.Discard(readBuffer, ref offset, FormattedMessageMagicNumberSize);
                        continue;
                    }

                    // If we have a full message
                    if (offset >= FormattedHeaderSize + bodyLength)
                    {
                        // The segment points into readBuffer, and the Discard after the yield
                        // shifts those bytes. Copy the data before advancing the enumerator.
                        var message = new Message(messageType, new ArraySegment<byte>(readBuffer, FormattedHeaderSize, bodyLength));

                        yield return message;

                        // Discard the length of the contents of our message and the formatted message header.
                        MessageBuffer.Discard(readBuffer, ref offset, FormattedHeaderSize + bodyLength);
                    }
                    else
                    {
                        // The message is incomplete, so enumeration stops until more bytes arrive.
                        yield break;
                    }
                }
            }
        }
    }
}
