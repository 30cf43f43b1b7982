/*
 * Encrypts chosen columns of a delimited text file line by line, one line per block event. Rows
 * before FirstRow are copied unchanged. The row at FirstRow fixes which column indexes are
 * encrypted, either by looking the names up as headers or by taking the indexes straight from the
 * config. Every later row has those columns encrypted and is rebuilt with the configured
 * separator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Evmeria.Framework.Text;
using Evmeria.Framework.Diagnostics;
using System.Resources;

namespace Evmeria.Framework.Encryption
{
    internal class CsvEncryptor : EncryptorBase
    {
        private encryptCsvType encPrm
        {
            get { return mEncPrm as encryptCsvType; }
        }

        public CsvEncryptor(encryptCsvType encPrm)
            : base(encPrm)
        { }

        protected override void EncryptFile(string plaintextFilename, string ciphertextFilename)
        {
            int firstRow = encPrm.FirstRow;
            bool isNamedFields = encPrm.Item is encryptCsvTypeEncryptFieldsByName;

            Logging.LogInformation(this, String.Format("Plain Text File Name; '{0}'", plaintextFilename));
            Logging.LogInformation(this, String.Format("Cipher Text File Name; '{0}'", ciphertextFilename));

            using (TextReader trdr = File.OpenText(plaintextFilename))
            {
                using (TextWriter twr = File.CreateText(ciphertextFilename))
                {
                    string ln = trdr.ReadLine();
                    // The first line is logged only when it isn't data to encrypt.
                    if (isNamedFields || firstRow > 0)
                        Logging.LogInformation(this, String.Format("ReadLine; '{0}'", ln));
                    int i = 0;
                    List<int> idx = null;

                    while (ln != null)
                    {
                        CallBeforeEncryptBlock();

                        if (i < firstRow)
                        {
                            twr.WriteLine(ln);
                        }
                        else if (i == firstRow)
                        {
                            if (isNamedFields)
                            {
                                List<string> fieldNames = (encPrm.Item as encryptCsvTypeEncryptFieldsByName).Field;
                                idx = new List<int>();

                                string[] headers = CsvParser.Split(ln);

                                for (int j = 0; j < headers.Length; j++)
                                {
                                    // Headers must equal the split text exactly, case included.
                                    // Configured names that match no header are ignored.
                                    if (fieldNames.Contains(headers[j]))
                                    {
                                        idx.Add(j);
                                    }
                                }
                            }
                            else
                            {
                                // With indexes taken from the config there is no header row, so
                                // the FirstRow line is itself data and gets encrypted.
                                idx = (encPrm.Item as encryptCsvTypeEncryptFieldsByIndex).Field;
                            }

                            if (isNamedFields)
                            {
                                Logging.LogInformation(this, String.Format("Writing Header Row; '{0}'", ln));
                                twr.WriteLine(ln);
                            }
                            else
                            {
                                twr.WriteLine(EncryptLine(idx, ln));
                                Logging.LogInformation(this, string.Format("Writing Encrypted Data Row; '{0}'", i));
                            }
                        }
                        else
                        {
                            twr.WriteLine(EncryptLine(idx, ln));
                            Logging.LogInformation(this, String.Format("Writing Encrypted Data Row; '{0}'", i));
                        }

                        CallAfterEncryptBlock();

                        ln = trdr.ReadLine();
                        i++;
                    }

                    trdr.Close();
                    twr.Close();
                }
            }
        }

        private string EncryptLine(List<int> idx, string ln)
        {
            string[] flds = CsvParser.Split(ln);
            
            for (int i = 0; i < idx.Count; i++)
            {
                // Every index must fall within the line's field count or the indexing throws. An
                // index listed twice is encrypted twice, the second time over its own ciphertext.
                flds[idx[i]] = EncryptString(flds[idx[i]]);
            }

            string[] seps = encPrm.Seperator.Split(',');

            // The first comma-separated piece of Seperator wraps the whole line. With the default
            // quote-comma-quote that piece is a quote, so fields a and b become "a","b" even if
            // the input was unquoted. A bare comma gives an empty piece and a,b. A separator ;
            // with no comma is used whole, giving ;a;b;.
            return String.Format("{1}{0}{1}", String.Join(encPrm.Seperator, flds), seps[0]);
        }
    }
}
