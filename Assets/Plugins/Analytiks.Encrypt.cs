using System;
using System.Text;
using System.Security.Cryptography;

public partial class Analytiks
{
	[System.NonSerialized]
	public static string encryptionKey = "ANALYTICS_KEY_PLACEHOLDER";

	//AES of the device line with the placeholder key, in base 64
	public static string Encrypt(string toEncrypt)
	{
		// The key is the 32-byte SHA-256 of encryptionKey, so this is AES-256 in CBC mode with
		// PKCS7 padding.
		using (Aes aes = Aes.Create())
		{
			aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(encryptionKey));
			return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(toEncrypt), new byte[16]));
		}
	}
}
