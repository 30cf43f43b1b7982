/*
 * Drives every file encryptor. Encrypt first checks the key settings against the check string
 * stored in the config, then runs the subclass's EncryptFile between the BeforeEncrypt and
 * AfterEncrypt events, and last writes the optional map file. Subclasses call
 * CallBeforeEncryptBlock and CallAfterEncryptBlock around each unit they process. They pass every
 * value through EncryptString, whose cache feeds SaveMap. A subscriber that clears the ref flag
 * makes the matching Call method throw EncryptionAbortedException, and Encrypt answers that by
 * deleting the partial output.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Evmeria.Framework.Messaging;

namespace Evmeria.Framework.Encryption
{
    internal abstract class EncryptorBase
    {
        /// <summary>
        /// Fixed text that is encrypted on every run. Its fingerprint becomes the check string, so
        /// changing the key, IV or format gives a different fingerprint.
        /// </summary>
        private const string cStandardText = "Hwaet! We gar-Dena in geardagum, theodcyninga thrym gefrunon";

        protected encryptType mEncPrm;
        protected EncryptionEngine mEngine;
        /// <summary>
        /// Plaintext-to-ciphertext cache shared by every EncryptString call on this instance; it is
        /// also the content of the map file.
        /// </summary>
        protected Dictionary<string, string> mPlain2CipherMap;

        protected abstract void EncryptFile(string plaintextFilename, string ciphertextFilename);

        public EncryptorBase(encryptType encPrm)
        {
            if (encPrm == null)
            {
                throw new ArgumentNullException("encPrm");
            }

            mEncPrm = encPrm;
            mEngine = new EncryptionEngine(encPrm.Key, encPrm.IV, encPrm.Format);
            mPlain2CipherMap = new Dictionary<string, string>();
        }

        public void Encrypt(string plaintextFilename, string ciphertextFilename)
        {
            // Md5Sum.GetMd5SumAsGuid of the fixed text's ciphertext, printed in Guid format N (32
            // hex digits, no hyphens) and upper-cased. The check only holds while the engine gives
            // the same ciphertext for the same settings.
            string checkString = Md5Sum.GetMd5SumAsGuid(mEngine.Encrypt(cStandardText)).ToString("N").ToUpper();

            // A stored check string must match exactly. A missing one is filled in on the entry,
            // so the next run is held to these settings once the caller saves it.
            if (mEncPrm.CheckString != null)
            {
                if(!mEncPrm.CheckString.Equals(checkString))
                {
                    throw new InvalidOperationException("Encryption settings have changed since last run.");
                }
            }
            else
            {
                mEncPrm.CheckString = checkString;
            }

            // This runs before the try block, so a failure here propagates without the abort
            // cleanup.
            CreateFolder(ciphertextFilename);

            try
            {
                CallBeforeEncrypt();

                EncryptFile(plaintextFilename, ciphertextFilename);

                CallAfterEncrypt();

                // The map is written only after AfterEncrypt passes, so an aborted run leaves no
                // map file.
                if (CreateMap())
                {
                    SaveMap();
                }
            }
            catch (EncryptionAbortedException eaEx)
            {
                // Only an abort removes the partial ciphertext; any other exception leaves
                // whatever was written.
                if (File.Exists(ciphertextFilename))
                {
                    File.Delete(ciphertextFilename);
                }

                throw eaEx;
            }
        }

        public event EncryptionEvent BeforeEncrypt;

        public event EncryptionEvent AfterEncrypt;

        public event EncryptionEvent BeforeEncryptBlock;

        public event EncryptionEvent AfterEncryptBlock;

        /// <summary>
        /// Each Call method starts the flag at true and passes it by ref to all subscribers.
        /// Whatever value is left after the last one has run decides whether
        /// EncryptionAbortedException is thrown.
        /// </summary>
        private void CallBeforeEncrypt()
        {
            bool continueEncryption = true;

            if (BeforeEncrypt != null)
            {
                BeforeEncrypt(this, ref continueEncryption);
            }

            if (!continueEncryption)
            {
                throw new EncryptionAbortedException();
            }
        }

        private void CallAfterEncrypt()
        {
            bool continueEncryption = true;

            if (AfterEncrypt != null)
            {
                AfterEncrypt(this, ref continueEncryption);
            }

            if (!continueEncryption)
            {
                throw new EncryptionAbortedException();
            }
        }

        protected void CallBeforeEncryptBlock()
        {
            bool continueEncryption = true;

            if (BeforeEncryptBlock != null)
            {
                BeforeEncryptBlock(this, ref continueEncryption);
            }

            if (!continueEncryption)
            {
                throw new EncryptionAbortedException();
            }
        }

        protected void CallAfterEncryptBlock()
        {
            bool continueEncryption = true;

            if (AfterEncryptBlock != null)
            {
                AfterEncryptBlock(this, ref continueEncryption);
            }

            if (!continueEncryption)
            {
                throw new EncryptionAbortedException();
            }
        }

        /// <summary>
        /// True when MapFilename is non-empty and names a file. "maps\run.csv" qualifies, but
        /// "maps\" gives an empty file name and turns the map off. GetFullPath throws on an invalid
        /// path.
        /// </summary>
        private bool CreateMap()
        {
            bool createMap = false;

            if (mEncPrm.MapFilename.Length > 0)
            {
                string path = Path.GetFullPath(mEncPrm.MapFilename);
                string filename = Path.GetFileName(mEncPrm.MapFilename);

                if (path != String.Empty
                    && filename != String.Empty)
                {
                    createMap = true;
                }
            }

            return createMap;
        }

        private void CreateFolder(string path)
        {
            string dir = Path.GetDirectoryName(path);
            if (!String.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }

        private void SaveMap()
        {
            if (mEncPrm.MapFilename != String.Empty)
            {
                CreateFolder(mEncPrm.MapFilename);

                // Overwrites any existing map. Each line is ciphertext then plaintext, the
                // plaintext in CSV quotes when it holds a comma, quote or line break. A value seen
                // many times appears once, because the cache is keyed by plaintext.
                using (TextWriter twr = File.CreateText(mEncPrm.MapFilename))
                {
                    twr.WriteLine("ciphertext,plaintext");

                    foreach (KeyValuePair<string, string> pair in mPlain2CipherMap)
                    {
                        string plaintext = pair.Key;
                        string ciphertext = pair.Value;
                        if (plaintext.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0)
                            plaintext = "\"" + plaintext.Replace("\"", "\"\"") + "\"";

                        twr.WriteLine(String.Format("{0},{1}", ciphertext, plaintext));
                    }

                    twr.Close();
                }
            }
        }

        /// <summary>
        /// Repeated plaintexts reuse the cached ciphertext, so equal inputs give equal outputs
        /// within one instance and each is encrypted only once.
        /// </summary>
        protected string EncryptString(string plaintext)
        {
            string ciphertext;
            if (mPlain2CipherMap.ContainsKey(plaintext))
            {
                ciphertext = mPlain2CipherMap[plaintext];
            }
            else
            {
                ciphertext = mEngine.Encrypt(plaintext);
                mPlain2CipherMap.Add(plaintext, ciphertext);
            }

            return ciphertext;
        }
    }
}
