using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GalviDex.Base
{
	public static class SymmetricCipher
	{
		// Methods
		public static string Cipher(string secret)
		{
			RC2CryptoServiceProvider provider = new RC2CryptoServiceProvider();
			byte[] buffer3 = Encoding.Unicode.GetBytes(CipherKey);
			byte[] rgbIV = Encoding.Unicode.GetBytes(CipherIV);
			ICryptoTransform transform = provider.CreateEncryptor(buffer3, rgbIV);
			MemoryStream stream = new MemoryStream();
			CryptoStream stream2 = new CryptoStream(stream, transform, CryptoStreamMode.Write);
			byte[] buffer4 = Encoding.Unicode.GetBytes(secret);
			stream2.Write(buffer4, 0, buffer4.Length);
			stream2.FlushFinalBlock();
			return Hashing.ToHexString(stream.ToArray());
		}

		public static string Decipher(string ciphered)
		{
			byte[] rgbIV = Encoding.Unicode.GetBytes(CipherKey);
			byte[] buffer2 = Encoding.Unicode.GetBytes(CipherIV);
			ICryptoTransform transform = new RC2CryptoServiceProvider().CreateDecryptor(rgbIV, buffer2);
			CryptoStream stream = new CryptoStream(new MemoryStream(Hashing.ToByteArray(ciphered)), transform, CryptoStreamMode.Read);
			byte[] buffer3 = new byte[ciphered.Length];
			int length = stream.Read(buffer3, 0, ciphered.Length);
			return Encoding.Unicode.GetString(buffer3, 0, length);
		}


		// Fields
		private static string CipherKey = "CIPHERKE";
		private static string CipherIV = "KEYQ";
	}
}
