using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Game
{
	/// <summary>
	/// A processing core of the online platform: it computes the checksums its requests carry.
	/// </summary>
	public class ProcessCore
	{
		/// <summary>
		/// The SHA-1 of the text's UTF-8 bytes in hexadecimal (as the tracking packages' checksum),
		/// in lower case when asked, else in upper case.
		/// </summary>
		public string GetChecksumString(string text, bool lowerCase)
		{
			using (SHA1 sha = SHA1.Create())
			{
				string format = lowerCase ? "x2" : "X2";
				return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString(format)));
			}
		}
	}
}
