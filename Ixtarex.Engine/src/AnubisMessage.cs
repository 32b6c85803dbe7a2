using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// One lobby (Anubis) message as the socket received it.
    /// </summary>
    public class AnubisMessage
    {
        public AnubisMessage(ArraySegment<byte> data)
        {
            Data = data;
        }

        /// <summary>
        /// The message's bytes.
        /// </summary>
        public ArraySegment<byte> Data { get; private set; }
    }
}
