/*
 * Reads a response body as UTF-8 text and drops a leading byte order mark.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace Ixtarex.OnlinePlatform
{
	public static class HttpResponseMessageExtension
	{
		public static async Task<string> ToString(this HttpResponseMessage response)
		{
			var bytes = await response.Content.ReadAsByteArrayAsync();

			// EF BB BF is the UTF-8 byte order mark; a body shorter than three bytes skips this
			// check.
			if (bytes.Length >= 3 &&
				bytes[0] == (byte)0xEF &&
				bytes[1] == (byte)0xBB &&
				bytes[2] == (byte)0xBF)
			{
				return System.Text.UTF8Encoding.UTF8.GetString(
					bytes, 3, bytes.Length - 3);
			}

			return System.Text.UTF8Encoding.UTF8.GetString(bytes, 0, bytes.Length);
		}
	}
}
