/*
 * Encrypts a string with RC2 under a fixed key and IV and returns hex text via Hashing; Decipher
 * reverses it, so both must share the same encoding and key material.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GalviDex.Base
{
	public static class SymmetricCipher
	{
		public static string Cipher(string secret)
		{
			RC2CryptoServiceProvider provider = new RC2CryptoServiceProvider();
			// UTF-16 gives two bytes per character, so the key becomes 16 bytes and the IV becomes
			// the 8 bytes that RC2's block needs.
			byte[] key = Encoding.Unicode.GetBytes(CipherKey);
			byte[] iv = Encoding.Unicode.GetBytes(CipherIV);
			ICryptoTransform transform = provider.CreateEncryptor(key, iv);
			MemoryStream stream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Write);
			byte[] data = Encoding.Unicode.GetBytes(secret);
			cryptoStream.Write(data, 0, data.Length);
			// Writes the padded final block; without it the output would lack its last block.
			cryptoStream.FlushFinalBlock();
			return Hashing.ToHexString(stream.ToArray());
		}

		public static string Decipher(string ciphered)
		{
			byte[] key = Encoding.Unicode.GetBytes(CipherKey);
			byte[] iv = Encoding.Unicode.GetBytes(CipherIV);
			ICryptoTransform transform = new RC2CryptoServiceProvider().CreateDecryptor(key, iv);
			CryptoStream stream = new CryptoStream(new MemoryStream(Hashing.ToByteArray(ciphered)), transform, CryptoStreamMode.Read);
			// Hex has two characters per byte, so this buffer is larger than the decrypted length.
			byte[] buffer = new byte[ciphered.Length];
			int length = stream.Read(buffer, 0, ciphered.Length);
			return Encoding.Unicode.GetString(buffer, 0, length);
		}

		private static string CipherKey = "CIPHERKE";
		private static string CipherIV = "KEYQ";
	}
}
