using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Helpers over a receive buffer whose first offset bytes are filled.
	/// </summary>
	public static class MessageBuffer
	{
		/// <summary>
		/// Drops the first count bytes: the rest moves to the front and offset shrinks by count.
		/// </summary>
		public static void Discard(byte[] buffer, ref int offset, int count)
		{
			count = System.Math.Min(count, offset);
			Buffer.BlockCopy(buffer, count, buffer, 0, offset - count);
			offset -= count;
		}
	}
}
