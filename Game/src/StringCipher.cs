using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Game
{
	/// <summary>
	/// Encrypts a text sent to the game's server with a pass phrase: AES with the pass phrase's
	/// SHA-256 as the key and a new random IV, given as base64 of the IV followed by the cipher text.
	/// </summary>
	public static class StringCipher
	{
		public static string Encrypt(string plainText, string passPhrase)
		{
			using (Aes aes = Aes.Create())
			using (SHA256 sha = SHA256.Create())
			{
				aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(passPhrase ?? string.Empty));
				aes.GenerateIV();
				using (MemoryStream stream = new MemoryStream())
				{
					stream.Write(aes.IV, 0, aes.IV.Length);
					using (CryptoStream crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
					{
						byte[] bytes = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
						crypto.Write(bytes, 0, bytes.Length);
					}
					return Convert.ToBase64String(stream.ToArray());
				}
			}
		}
	}
}
