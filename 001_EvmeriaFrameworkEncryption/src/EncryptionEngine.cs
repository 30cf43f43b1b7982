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
        private const int cMinLengthToEncrypt = 32;
        private Rijndael mAES;
        private Encoding mEncoding;
        private ICryptoTransform mEncryptor;
        private string sFormat = "X";

        public EncryptionEngine(string key, string cIV, string format)
        {
            //  retrieve the Initialization Vector value, if none was passed in
            if (cIV == String.Empty)
            {
                Assembly verAssembly = Assembly.Load("Evmeria.Framework.Encryption.Resource");
                ResourceManager verManager = new ResourceManager("Evmeria.Framework.Encryption.Resource.ResourceEnc", verAssembly);
                cIV = verManager.GetString("IV");
            }

            sFormat = format;
            
            if (cIV == String.Empty)
            {
                throw new ArgumentException("Required resource assembly not found or incorrect value provided", "Initialization Vector");
            }
            
            if (key.Length != cMinLengthToEncrypt)
            {
                throw new ArgumentException("Invalid key length", "key");
            }

            mEncoding = new ASCIIEncoding();

            //  create the AES encryptor
            mAES = new RijndaelManaged();
            mAES.IV = mEncoding.GetBytes(cIV);
            mAES.Key = mEncoding.GetBytes(key);
            mEncryptor = mAES.CreateEncryptor(mAES.Key, mAES.IV);
        }

        public string Encrypt(string value)
        {
            if (value.Length < cMinLength)
            {
                return String.Empty;
            }

            MemoryStream verMemStream = null;

            try
            {
                verMemStream = new MemoryStream();

                using (CryptoStream verCrypto = new CryptoStream(verMemStream, mEncryptor, CryptoStreamMode.Write))
                {
                    using (StreamWriter verWriter = new StreamWriter(verCrypto))
                    {
                        verWriter.Write(value);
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

            byte[] verBuffer = verMemStream.ToArray();
            string verValue = String.Empty;

            for (int verIndex = 0; verIndex < verBuffer.Length; verIndex++)
            {
                verValue += verBuffer[verIndex].ToString(sFormat);
            }

            return verValue;
        }
    }
}
