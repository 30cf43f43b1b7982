/*
 * Stand-in for the COM class A2SecurityLib.A2SecurityClass that 003's A2Decryptor calls. Mono has
 * no COM, so this is a plain .NET class doing a real decryption with standard algorithms.
 *
 * Upload file format (integers little-endian):
 *   int32    n, the length of the wrapped key
 *   n bytes  RSA-OAEP (SHA-1) encryption of a 32-byte AES key followed by its 16-byte IV
 *   the rest the file's content, AES-256-CBC with PKCS#7 padding under that key and IV
 * Key files hold RSACryptoServiceProvider.ToXmlString output: the private key (with its private
 * parts) for Decrypt, the public key for Encrypt.
 *
 * Decrypt writes the plain content to the store file. On failure it sets LastError to the reason
 * and leaves no store file. CreateKeyPair and Encrypt make a key pair and an upload in this format
 * (the example client's tool modes).
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace A2SecurityLib
{
	public class A2SecurityClass
	{
		private string mLastError = string.Empty;

		public string LastError
		{
			get { return mLastError; }
		}

		public void Decrypt(string uploadFile, string storeFile, string privateKeyFile)
		{
			mLastError = string.Empty;
			string partFile = storeFile + ".part";
			try
			{
				using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
				using (Aes aes = Aes.Create())
				using (FileStream input = File.OpenRead(uploadFile))
				{
					rsa.FromXmlString(File.ReadAllText(privateKeyFile));
					BinaryReader reader = new BinaryReader(input);
					int length = reader.ReadInt32();
					if (length <= 0 || length > input.Length - 4)
						throw new CryptographicException("Not an encrypted upload: bad key length");
					byte[] keyAndIV = rsa.Decrypt(reader.ReadBytes(length), true);
					if (keyAndIV.Length != 48)
						throw new CryptographicException("Not an encrypted upload: bad key");
					aes.Key = Slice(keyAndIV, 0, 32);
					aes.IV = Slice(keyAndIV, 32, 16);
					using (CryptoStream plain = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
					using (FileStream output = File.Create(partFile))
						plain.CopyTo(output);
				}
				File.Move(partFile, storeFile);
			}
			catch (Exception ex)
			{
				mLastError = ex.Message;
				if (File.Exists(partFile))
					File.Delete(partFile);
			}
		}

		public static void CreateKeyPair(string privateKeyFile, string publicKeyFile)
		{
			using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(2048))
			{
				File.WriteAllText(privateKeyFile, rsa.ToXmlString(true));
				File.WriteAllText(publicKeyFile, rsa.ToXmlString(false));
			}
		}

		public static void Encrypt(string plainFile, string uploadFile, string publicKeyFile)
		{
			using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
			using (Aes aes = Aes.Create())
			using (FileStream output = File.Create(uploadFile))
			{
				rsa.FromXmlString(File.ReadAllText(publicKeyFile));
				aes.KeySize = 256;
				aes.GenerateKey();
				aes.GenerateIV();
				byte[] keyAndIV = new byte[48];
				aes.Key.CopyTo(keyAndIV, 0);
				aes.IV.CopyTo(keyAndIV, 32);
				byte[] wrapped = rsa.Encrypt(keyAndIV, true);
				output.Write(BitConverter.GetBytes(wrapped.Length), 0, 4);
				output.Write(wrapped, 0, wrapped.Length);
				using (CryptoStream cipher = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
				using (FileStream input = File.OpenRead(plainFile))
					input.CopyTo(cipher);
			}
		}

		private static byte[] Slice(byte[] data, int offset, int count)
		{
			byte[] part = new byte[count];
			Array.Copy(data, offset, part, 0, count);
			return part;
		}
	}
}
