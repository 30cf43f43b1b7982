/*
 * Encrypts strings with AES (Rijndael) and returns the ciphertext as text. The key and IV are
 * ASCII strings passed to the constructor, and the IV can instead be read from a resource
 * assembly. The constructor builds one encryptor that every Encrypt call reuses, and Encrypt joins
 * each ciphertext byte, formatted with the constructor's format string, into the result.
 */
using System;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Security.Cryptography;
using System.Text;

namespace Evmeria.Framework.Encryption
{
    internal class EncryptionEngine
    {
        private const int cMinLength = 1;
        private const int cKeyLength = 32;
        private Rijndael mAES;
        private Encoding mEncoding;
        private ICryptoTransform mEncryptor;
        private string mFormat = "X";

        public EncryptionEngine(string key, string iv, string format)
        {
            //  retrieve the Initialization Vector value, if none was passed in
            if (iv == String.Empty)
            {
                Assembly resourceAssembly = Assembly.Load("Evmeria.Framework.Encryption.Resource");
                ResourceManager resourceManager = new ResourceManager("Evmeria.Framework.Encryption.Resource.ResourceEnc", resourceAssembly);
                iv = resourceManager.GetString("IV");
            }

            mFormat = format;
            
            if (iv == String.Empty)
            {
                throw new ArgumentException("Required resource assembly not found or incorrect value provided", "Initialization Vector");
            }
            
            // The key must be exactly 32 characters, which ASCII encoding turns into 32 bytes, a
            // 256-bit AES key.
            if (key.Length != cKeyLength)
            {
                throw new ArgumentException("Invalid key length", "key");
            }

            mEncoding = new ASCIIEncoding();

            //  create the AES encryptor
            mAES = new RijndaelManaged();
            mAES.IV = mEncoding.GetBytes(iv);
            mAES.Key = mEncoding.GetBytes(key);
            mEncryptor = mAES.CreateEncryptor(mAES.Key, mAES.IV);
        }

        public string Encrypt(string value)
        {
            if (value.Length < cMinLength)
            {
                return String.Empty;
            }

            MemoryStream memoryStream = null;

            try
            {
                memoryStream = new MemoryStream();

                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, mEncryptor, CryptoStreamMode.Write))
                {
                    // Disposing the writer and then the crypto stream flushes the text and writes
                    // the final padded block into the memory stream.
                    using (StreamWriter writer = new StreamWriter(cryptoStream))
                    {
                        writer.Write(value);
                    }
                }
            }
            finally
            {
                if (mAES != null)
                {
                    mAES.Clear();
                }
            }

            // ToArray still works after those disposals have closed the memory stream.
            byte[] buffer = memoryStream.ToArray();
            string encrypted = String.Empty;

            // Each byte is appended in mFormat with no separator; with "X2", bytes 0x0A and 0xFF
            // give "0AFF".
            for (int i = 0; i < buffer.Length; i++)
            {
                encrypted += buffer[i].ToString(mFormat);
            }

            return encrypted;
        }
    }
}
