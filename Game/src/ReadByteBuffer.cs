using System;
using System.IO;
using System.Text;

namespace Game
{
	/// <summary>
	/// Reads the fields of a binary container (the game server's load-level container) from its bytes,
	/// little- or big-endian. A read past the end throws EndOfStreamException.
	/// </summary>
	public class ReadByteBuffer : IDisposable
	{
		private readonly MemoryStream stream;

		/// <summary>
		/// Whether multi-byte numbers are read big-endian (default true; false: little-endian).
		/// </summary>
		public bool bigEndianMode = true;

		public ReadByteBuffer(byte[] data)
		{
			stream = new MemoryStream(data, false);
		}

		/// <summary>
		/// The bytes left after the read position.
		/// </summary>
		public int ByteCountToEnd
		{
			get { return (int)(stream.Length - stream.Position); }
		}

		/// <summary>
		/// Moves the read position by count bytes.
		/// </summary>
		public void SeekRelative(int count)
		{
			stream.Seek(count, SeekOrigin.Current);
		}

		public int ReadByte()
		{
			int value = stream.ReadByte();
			if (value < 0)
				throw new EndOfStreamException();
			return value;
		}

		/// <summary>
		/// The next count bytes as they stand.
		/// </summary>
		public byte[] ReadByteArray(int count)
		{
			byte[] bytes = new byte[count];
			int read = 0;
			while (read < count)
			{
				int n = stream.Read(bytes, read, count - read);
				if (n <= 0)
					throw new EndOfStreamException();
				read += n;
			}
			return bytes;
		}

		/// <summary>
		/// A 4-byte IEEE float in the buffer's byte order.
		/// </summary>
		public float ReadFloat()
		{
			return BitConverter.ToSingle(ReadNumber(4), 0);
		}

		/// <summary>
		/// A UTF-8 string after its byte length (2 bytes, in the buffer's byte order).
		/// </summary>
		public string ReadString()
		{
			int length = BitConverter.ToUInt16(ReadNumber(2), 0);
			return Encoding.UTF8.GetString(ReadByteArray(length));
		}

		/// <summary>
		/// The next size bytes in this machine's byte order.
		/// </summary>
		private byte[] ReadNumber(int size)
		{
			byte[] bytes = ReadByteArray(size);
			if (bigEndianMode == BitConverter.IsLittleEndian)
				Array.Reverse(bytes);
			return bytes;
		}

		public void Dispose()
		{
			stream.Dispose();
		}
	}
}
