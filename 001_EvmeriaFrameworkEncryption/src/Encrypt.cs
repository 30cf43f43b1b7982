/*
 * Public entry point that encrypts one file using the settings entry whose FileName matches it.
 * Both File overloads load the settings, pick an entry with GetConfig and build the matching
 * encryptor with GetEncryptor. They then forward its four events through this object, clear any
 * old output, run it and write the entry back to the config file. An abort from any subscriber is
 * logged and swallowed, so the caller returns normally and there is no output file. EncryptString
 * is a standalone one-off that uses no settings, cache or check string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Evmeria.Framework.Messaging;
using Evmeria.Framework.Diagnostics;
using System.Resources;

namespace Evmeria.Framework.Encryption
{
    public class Encrypt
    {
        private apfEncryption mConfig;

        /// <summary>
        /// A fresh engine is made on each call, so nothing is cached and no check string is
        /// verified.
        /// </summary>
        public string EncryptString(string value, string key, string iv, string format)
        {
            EncryptionEngine engine = new EncryptionEngine(key, iv, format);
            return engine.Encrypt(value);
        }

        /// <summary>
        /// Settings come from configFilename and are written back with the key kept, which records
        /// the check string set on the first run.
        /// </summary>
        public void File(string plaintextFilename, string ciphertextFilename, string configFilename)
        {
            Logging.LogEnterMethod(this, "Encrypt.File");

            try
            {
                Logging.LogVariable(this, "plaintextFilename", plaintextFilename);
                Logging.LogVariable(this, "ciphertextFilename", ciphertextFilename);
                Logging.LogVariable(this, "configFilename", configFilename);

                if (!System.IO.File.Exists(plaintextFilename))
                {
                    throw new FileNotFoundException(String.Format("Plaintext file not found [{0}]", plaintextFilename), plaintextFilename);
                }

                if (!System.IO.File.Exists(configFilename))
                {
                    throw new FileNotFoundException(String.Format("Config file not found [{0}]", configFilename), configFilename);
                }

                // Must run before GetConfig, which reads mConfig.
                InitConfig(configFilename);

                encryptType encConfig = GetConfig(plaintextFilename);
                EncryptorBase encryptor = GetEncryptor(encConfig);
                // Handlers are attached before Encrypt so that the very first BeforeEncrypt
                // reaches this object's subscribers.
                encryptor.BeforeEncrypt += new EncryptionEvent(CallBeforeEncrypt);
                encryptor.BeforeEncryptBlock += new EncryptionEvent(CallBeforeEncryptBlock);
                encryptor.AfterEncryptBlock += new EncryptionEvent(CallAfterEncryptBlock);
                encryptor.AfterEncrypt += new EncryptionEvent(CallAfterEncrypt);

                // Clearing old output here lets the existence check after the run tell whether a
                // ciphertext file was really produced.
                if (System.IO.File.Exists(ciphertextFilename))
                {
                    System.IO.File.Delete(ciphertextFilename);
                }

                try
                {
                    encryptor.Encrypt(plaintextFilename, ciphertextFilename);
                    // Saved only after a full run. An abort skips this, so a newly computed check
                    // string is not stored.
                    SaveConfigWithKey(configFilename);

                    if (!System.IO.File.Exists(ciphertextFilename))
                    {
                        throw new FileNotFoundException(String.Format("Ciphertext file not found [{0}]", ciphertextFilename), ciphertextFilename);
                    }
                }
                catch (EncryptionAbortedException)
                {
                    Logging.LogWarning(this, "Encryption aborted");
                }
            }
            finally
            {
                Logging.LogExitMethod(this, "Encrypt.File");
            }
        }

        /// <summary>
        /// Settings come from the given object, used directly, so CheckString is set on the
        /// caller's entry. The config file is written with key and salt removed, and the source
        /// file may be deleted.
        /// </summary>
        public void File(string plaintextFilename, string ciphertextFilename, apfEncryption resourceConfig, string configFilename)
        {
            Logging.LogEnterMethod(this, "Encrypt.File");

            try
            {
                Logging.LogVariable(this, "plaintextFilename", plaintextFilename);
                Logging.LogVariable(this, "ciphertextFilename", ciphertextFilename);

                if (!System.IO.File.Exists(plaintextFilename))
                {
                    throw new FileNotFoundException(String.Format("Plaintext file not found [{0}]", plaintextFilename), plaintextFilename);
                }

                // A null or empty Items list is rejected before any file work.
                if (resourceConfig.Items == null || resourceConfig.Items.Count == 0)
                {
                    throw new InvalidOperationException(String.Format("Invalid or no configuration detected in resource"));
                }

                mConfig = resourceConfig;

                encryptType encConfig = GetConfig(plaintextFilename);
                EncryptorBase encryptor = GetEncryptor(encConfig);
                encryptor.BeforeEncrypt += new EncryptionEvent(CallBeforeEncrypt);
                encryptor.BeforeEncryptBlock += new EncryptionEvent(CallBeforeEncryptBlock);
                encryptor.AfterEncryptBlock += new EncryptionEvent(CallAfterEncryptBlock);
                encryptor.AfterEncrypt += new EncryptionEvent(CallAfterEncrypt);

                if (System.IO.File.Exists(ciphertextFilename))
                {
                    System.IO.File.Delete(ciphertextFilename);
                }

                try
                {
                    encryptor.Encrypt(plaintextFilename, ciphertextFilename);
                    SaveConfig(configFilename, encConfig);

                    if (!System.IO.File.Exists(ciphertextFilename))
                    {
                        throw new FileNotFoundException(String.Format("Ciphertext file not found [{0}]", ciphertextFilename), ciphertextFilename);
                    }

                    // The source is deleted only when the entry asks for it and the ciphertext
                    // file is confirmed to exist; an abort skips this step.
                    if (encConfig.DeleteSourceFile && System.IO.File.Exists(plaintextFilename))
                    {
                        System.IO.File.Delete(plaintextFilename);
                    }
                }
                catch (EncryptionAbortedException)
                {
                    Logging.LogWarning(this, "Encryption aborted");
                }
            }
            finally
            {
                Logging.LogExitMethod(this, "Encrypt.File");
            }
        }

        public event EncryptionEvent BeforeEncrypt;

        public event EncryptionEvent AfterEncrypt;

        public event EncryptionEvent BeforeEncryptBlock;

        public event EncryptionEvent AfterEncryptBlock;

        /// <summary>
        /// Each forwarder re-raises with this object as sender and passes the same ref flag. A
        /// subscriber here that sets it false therefore aborts the inner encryptor.
        /// </summary>
        private void CallBeforeEncrypt(object sender, ref bool continueEncryption)
        {
            if (BeforeEncrypt != null)
            {
                BeforeEncrypt(this, ref continueEncryption);
            }
        }

        private void CallAfterEncrypt(object sender, ref bool continueEncryption)
        {
            if (AfterEncrypt != null)
            {
                AfterEncrypt(this, ref continueEncryption);
            }
        }

        private void CallBeforeEncryptBlock(object sender, ref bool continueEncryption)
        {
            if (BeforeEncryptBlock != null)
            {
                BeforeEncryptBlock(this, ref continueEncryption);
            }
        }

        private void CallAfterEncryptBlock(object sender, ref bool continueEncryption)
        {
            if (AfterEncryptBlock != null)
            {
                AfterEncryptBlock(this, ref continueEncryption);
            }
        }

        private void InitConfig(string configFilename)
        {
            string configXml = System.IO.File.ReadAllText(configFilename);
            // The as cast leaves mConfig null if the XML does not deserialize to apfEncryption.
            mConfig = XmlSerializer.Deserialize(configXml, typeof(apfEncryption)) as apfEncryption;
        }

        private void InitConfig(object config)
        {
            // Serializes the given object to XML and reads that XML back as apfEncryption.
            string configXml = XmlSerializer.Serialize(config);
            mConfig = XmlSerializer.Deserialize(configXml, typeof(apfEncryption)) as apfEncryption;
        }

        private void SaveConfig(string configFilename)
        {
            string configXml = XmlSerializer.Serialize(mConfig);
            System.IO.File.WriteAllText(configFilename, configXml);
        }

        /// <summary>
        /// Writes only the chosen entry, not the whole apfEncryption, to configFilename, after
        /// removing its key and salt elements in the services namespace.
        /// </summary>
        private void SaveConfig(string configFilename, encryptType encConfig)
        {
            XmlDocument doc = new XmlDocument();

            string configXml = XmlSerializer.Serialize(encConfig);
            // Drops anything before the first '<' so that LoadXml sees the root element first.
            configXml = configXml.Remove(0, configXml.IndexOf("<"));

            XmlNamespaceManager nsMgr = new XmlNamespaceManager(doc.NameTable);
            nsMgr.AddNamespace("apf", "http://schemas.example/services");
            doc.LoadXml(configXml);

            XmlNodeList nodes = doc.SelectNodes("//apf:key", nsMgr);
            foreach (XmlNode node in nodes)
            {
                node.ParentNode.RemoveChild(node);
            }

            nodes = doc.SelectNodes("//apf:salt", nsMgr);
            foreach (XmlNode node in nodes)
            {
                node.ParentNode.RemoveChild(node);
            }
            // This runs only when the steps above succeeded, so an exception there leaves the
            // file as it was. It writes only when the unprefixed key and salt queries find
            // nothing.
            if(doc.SelectNodes("//key").Count == 0 &&
                doc.SelectNodes("//salt").Count == 0)
            {
                System.IO.File.WriteAllText(configFilename, XmlSerializer.Serialize(doc));
            }
        }

        /// <summary>
        /// Writes the whole settings, every entry with its key and the used entry with its check
        /// string, removing a salt element only when its text equals the fixed marker string. An
        /// exception while building the document leaves the config file as it was.
        /// </summary>
        private void SaveConfigWithKey(string configFilename)
        {
            XmlDocument doc = new XmlDocument();

            string configXml = XmlSerializer.Serialize(mConfig);
            configXml = configXml.Remove(0, configXml.IndexOf("<"));

            XmlNamespaceManager nsMgr = new XmlNamespaceManager(doc.NameTable);
            nsMgr.AddNamespace("apf", "http://schemas.example/services");
            doc.LoadXml(configXml);

            XmlNodeList nodes = doc.SelectNodes("//apf:salt", nsMgr);
            foreach (XmlNode node in nodes)
            {
                if (node.InnerText == "DEFAULT_SALT_PLACEHOLDER")
                {
                    node.ParentNode.RemoveChild(node);
                }
            }
            System.IO.File.WriteAllText(configFilename, XmlSerializer.Serialize(doc));
        }

        /// <summary>
        /// Makes two passes: an exact, case-sensitive match on FileName first, then a suffix match,
        /// each taking the first entry in list order. For C:\in\cust.csv an entry cust.csv matches
        /// only in the second pass, and so would t.csv, since no path boundary is checked. An entry
        /// with a null FileName makes EndsWith throw.
        /// </summary>
        private encryptType GetConfig(string plaintextFilename)
        {
            foreach (encryptType config in mConfig.Items)
            {
                if (plaintextFilename.Equals(config.FileName))
                {
                    return config;
                }
            }

            foreach (encryptType config in mConfig.Items)
            {
                if (plaintextFilename.EndsWith(config.FileName))
                {
                    return config;
                }
            }

            throw new ArgumentException(String.Format("Encryption configuration not found for {0}", plaintextFilename));
        }

        private EncryptorBase GetEncryptor(encryptType encPrm)
        {
            // The two entry types derive separately from encryptType, so the order of the tests
            // does not matter. A plain encryptType entry falls through to the exception.
            if (encPrm is encryptCsvType)
            {
                return new CsvEncryptor(encPrm as encryptCsvType);
            }
            else if (encPrm is encryptAqdType)
            {
                return new AqdEncryptor(encPrm as encryptAqdType);
            }
            else
            {
                throw new ArgumentOutOfRangeException("encPrm", String.Format("Configuration error. Unknown encryptType {0}", encPrm.GetType().Name));
            }
        }
    }
}
