using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES-256 (CBC, PKCS7) over UTF-8 text, as Base64. A key of 32 bytes is used as it is; a key of
/// any other length is first hashed with SHA-256. The IV comes from the key, so the same text and
/// key always give the same cipher text (file names are built from it).
/// </summary>
public static class AES256Cipher
{
	public static string AES_encrypt(string text, string key)
	{
		using (Aes aes = Create(key))
		using (ICryptoTransform encryptor = aes.CreateEncryptor())
		{
			byte[] plain = Encoding.UTF8.GetBytes(text ?? string.Empty);
			return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
		}
	}

	public static string AES_decrypt(string text, string key)
	{
		using (Aes aes = Create(key))
		using (ICryptoTransform decryptor = aes.CreateDecryptor())
		{
			byte[] cipher = Convert.FromBase64String(text ?? string.Empty);
			return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
		}
	}

	private static Aes Create(string key)
	{
		byte[] keyBytes = Encoding.UTF8.GetBytes(key ?? string.Empty);
		if (keyBytes.Length != 32)
		{
			keyBytes = SHA256.HashData(keyBytes);
		}
		Aes aes = Aes.Create();
		aes.KeySize = 256;
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.Key = keyBytes;
		aes.IV = MD5.HashData(keyBytes);
		return aes;
	}
}
