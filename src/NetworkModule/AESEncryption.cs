using System;
using System.Security.Cryptography;
using System.Text;

namespace NetworkModule
{
	/// <summary>
	/// AES-256-CBC keyed with the SHA-256 of the server's public key string. The result is
	/// base64 of a random 16-byte IV followed by the cipher text.
	/// </summary>
	public static class AESEncryption
	{
		public static string encryptStringByKey(string plainText, string key)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
				byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV);
				byte[] result = new byte[aes.IV.Length + cipher.Length];
				aes.IV.CopyTo(result, 0);
				cipher.CopyTo(result, aes.IV.Length);
				return Convert.ToBase64String(result);
			}
		}
	}
}
