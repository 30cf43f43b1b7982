/*
 * Encrypts the values of chosen fields in line-oriented text where each field appears as
 * FieldName="name" followed by a quoted value. Each line is one block for the block events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Evmeria.Framework.Encryption
{
    internal class AqdEncryptor : EncryptorBase
    {
        private encryptAqdType encPrm
        {
            get { return mEncPrm as encryptAqdType; }
        }

        private const string cFieldStart = "FieldName=\"";

        public AqdEncryptor(encryptAqdType encPrm)
            : base(encPrm)
        { }

        protected override void EncryptFile(string plaintextFilename, string ciphertextFilename)
        {
            using (TextReader trdr = File.OpenText(plaintextFilename))
            {
                using (TextWriter twr = File.CreateText(ciphertextFilename))
                {
                    string ln = trdr.ReadLine();
                    long i = 0;

                    while (ln != null)
                    {
                        CallBeforeEncryptBlock();

                        twr.WriteLine(EncryptLine(encPrm.EncryptFields, ln));

                        CallAfterEncryptBlock();

                        ln = trdr.ReadLine();
                        i++;
                    }

                    trdr.Close();
                    twr.Close();
                }
            }
        }

        private string EncryptLine(List<string> encFieldNames, string ln)
        {
            // After splitting on the marker, each later segment begins with a field name. For
            // FieldName="Surname" Value="Smith" the segment is Surname" Value="Smith", whose
            // quote-split parts are Surname, " Value=", Smith and the rest, so pair[2] is the
            // value. A matching segment with fewer than two quotes makes pair[2] throw.
            string[] flds = Regex.Split(ln, cFieldStart);

            if (flds.Length == 1)
            {
                return ln;
            }

            for (int i = 0; i < flds.Length; i++)
            {
                string fieldName = flds[i];

                foreach (string keyName in encFieldNames)
                {
                    // This is a prefix match, so a configured name "Sur" also selects "Surname".
                    // The first matching name wins.
                    if (fieldName.StartsWith(keyName))
                    {
                        string[] pair = flds[i].Split('"');
                        pair[2] = EncryptString(pair[2]);
                        flds[i] = String.Join("\"", pair);

                        break;
                    }
                }
            }

            return String.Join(cFieldStart, flds);
        }
    }
}
