/*
 * A write-only sink that discards all bytes and only counts them, so Length reports how many bytes
 * were written. For example, writing 10 bytes and then 5 leaves Position and Length both at 15.
 */
using System;
using System.IO;

namespace Ixtarex.Util
{
    public class NullStream : Stream
    {
        long _position;
        public override bool CanRead
        { get { return false; } }

        public override bool CanSeek
        { get { return true; } }

        public override bool CanWrite
        { get { return true; } }

        public override void Flush()
        { }

        public override long Length
        { get { return _position; } }

        public override long Position
        {
            set { _position = value; }
            get { return _position; }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            switch (origin)
            {
                case SeekOrigin.Begin:
                    _position = offset;
                    break;
                case SeekOrigin.Current:
                    _position += offset;
                    break;
                case SeekOrigin.End:
                    // Length is the current position, so seeking from the end is relative to the
                    // position. At position 15, Seek(-5, End) gives 10, and Length then shrinks to
                    // 10. Negative results are not rejected.
                    _position = Length + offset;
                    break;
            }
            return _position;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // The buffer and offset are ignored entirely; only count advances the position and
            // with it the length.
            _position += count;
        }

        public override void SetLength(long value)
        {
            _position = value;
        }
    }
}
