using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// LZF decompression of the containers the game server sends (base64 text of LZF-compressed bytes).
	/// </summary>
	public static class CLZF
	{
		/// <summary>
		/// The bytes of a base64, LZF-compressed container. A run that points outside what was already
		/// decoded throws FormatException.
		/// </summary>
		public static byte[] base64Decoder(string base64)
		{
			return Decompress(Convert.FromBase64String(base64));
		}

		/// <summary>
		/// LZF: a control byte below 32 is followed by that many + 1 literal bytes; otherwise its top three
		/// bits are a back-reference length - 2 (7: one more length byte added), its low five bits and the
		/// next byte the distance - 1 back in what was decoded.
		/// </summary>
		private static byte[] Decompress(byte[] input)
		{
			List<byte> output = new List<byte>(input.Length * 2);
			int ip = 0;
			while (ip < input.Length)
			{
				int ctrl = input[ip++];
				if (ctrl < 32)
				{
					int literal = ctrl + 1;
					if (ip + literal > input.Length)
						throw new FormatException("LZF literal run past the end of the input");
					for (int i = 0; i < literal; i++)
						output.Add(input[ip++]);
				}
				else
				{
					int length = ctrl >> 5;
					if (length == 7)
					{
						if (ip >= input.Length)
							throw new FormatException("LZF length past the end of the input");
						length += input[ip++];
					}
					if (ip >= input.Length)
						throw new FormatException("LZF distance past the end of the input");
					int reference = output.Count - ((ctrl & 0x1f) << 8) - input[ip++] - 1;
					if (reference < 0)
						throw new FormatException("LZF back-reference before the start of the output");
					for (int i = 0; i < length + 2; i++)
						output.Add(output[reference + i]);
				}
			}
			return output.ToArray();
		}
	}
}
