/*
 * Each test drives Encrypt.File end to end: it writes a plain input file and an apfEncryption
 * settings XML into its own temp folder, runs File(input, output, settingsPath), then reads the
 * output back. Encrypted values are checked by decrypting them with Decrypt, using the same key
 * and salt the settings carry. The cases cover CSV fields chosen by name or by index with
 * firstRow, AQD records, the value map, the check string written back into the settings, aborts
 * from a BeforeEncryptBlock subscriber, and choosing the settings entry by file name.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Evmeria.Framework.Encryption;
using Evmeria.Framework.Text;
using Evmeria.Tests;
using Xunit;

namespace Evmeria.Tests.Encryption
{
    /// <summary>
    /// Encrypt.File with a settings file as a user writes it. Logging is static and shared with the
    /// Logging tests, hence the collection.
    /// </summary>
    [Collection("AppSettings")]
    public class EncryptTests
    {
        /// <summary>
        /// Key is 32 ASCII characters, so 32 bytes, an AES-256 key. Salt is 16 characters, one
        /// 16-byte block, which Decrypt uses as the IV.
        /// </summary>
        internal const string Key = "0123456789abcdef0123456789abcdef";
        internal const string Salt = "fedcba9876543210";

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets a fresh folder and fixed
        /// file names never collide between tests.
        /// </summary>
        readonly string folder = TempFolder.Create();

        /// <summary>
        /// Always writes config.xml in the folder, so a second call within one test overwrites the
        /// first settings file.
        /// </summary>
        string Config(params string[] entries)
        {
            string path = Path.Combine(folder, "config.xml");
            File.WriteAllText(path, "<apfEncryption xmlns=\"http://schemas.example/services\">" + string.Concat(entries) + "</apfEncryption>");
            return path;
        }

        /// <summary>
        /// Element order is key, salt, extra, format, fields. The extra argument carries optional
        /// elements such as mapFilename or checkString, and key can be overridden to give settings
        /// that differ only in key.
        /// </summary>
        static string Csv(string fileName, string fields, string extra = "", string key = Key)
        {
            return string.Format("<encryptCsv fileName=\"{0}\"><key>{1}</key><salt>{2}</salt>{3}<format>X2</format>{4}</encryptCsv>",
                fileName, key, Salt, extra, fields);
        }

        string Plain(string name, string text)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>Reverses EncryptionEngine: AES-CBC with ASCII key and IV over UTF-8, printed as X2 hex.</summary>
        internal static string Decrypt(string hex, string key, string iv)
        {
            // Turns each pair of hex characters into one byte, e.g. "4A" becomes 74; integer
            // division drops an odd trailing character.
            byte[] data = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
            // RijndaelManaged defaults to 128-bit blocks, CBC mode and PKCS7 padding, which the
            // ciphertext must match.
            using (RijndaelManaged aes = new RijndaelManaged())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(Encoding.ASCII.GetBytes(key), Encoding.ASCII.GetBytes(iv)))
            {
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        [Fact]
        public void File_CsvByFieldNames_EncryptsNamedColumnsBelowHeader()
        {
            string plain = Plain("people.csv", "Surname,Forename,Practice\nSmith,John,P42\n");
            string cipher = Path.Combine(folder, "out", "people.enc");
            // Unknown names no column, and the run must still succeed with only Surname changed.
            string config = Config(Csv("people.csv", "<encryptFieldsByName><field>Surname</field><field>Unknown</field></encryptFieldsByName>"));

            new Encrypt().File(plain, cipher, config);

            string[] lines = File.ReadAllLines(cipher);
            Assert.Equal("Surname,Forename,Practice", lines[0]);
            string[] row = CsvParser.Split(lines[1]);
            Assert.Equal("Smith", Decrypt(row[0], Key, Salt));
            Assert.Equal(new[] { "John", "P42" }, row.Skip(1));
        }

        [Fact]
        public void File_CsvByFieldIndexesFromRowZero_LogsNoPlaintext()
        {
            string logs = TempFolder.Create();
            AppSettings.Set("logging.Folder", logs);
            AppSettings.Set("logging.Level", "4");
            try
            {
                Evmeria.Framework.Diagnostics.Logging.InitialiseForWebService("Encrypt");
                // firstRow 0 makes the very first line data, so "1,Smith" has no header before it.
                new Encrypt().File(Plain("ids.csv", "1,Smith\n"), Path.Combine(folder, "ids.enc"),
                    Config(Csv("ids.csv", "<firstRow>0</firstRow><encryptFieldsByIndex><field>1</field></encryptFieldsByIndex>")));
            }
            finally
            {
                AppSettings.Set("logging.Folder", null);
                AppSettings.Set("logging.Level", null);
            }

            string log = File.ReadAllText(Path.Combine(logs, "Encrypt.log"));
            Assert.Contains("Writing Encrypted Data Row", log);
            Assert.DoesNotContain("Smith", log);
        }

        [Fact]
        public void File_CsvByFieldIndexes_CopiesRowsBeforeFirstRowAndEncryptsFromIt()
        {
            string plain = Plain("ids.csv", "extract of 2 rows\n1,Smith\n2,Jones\n");
            string cipher = Path.Combine(folder, "ids.enc");
            string config = Config(Csv("ids.csv", "<firstRow>1</firstRow><encryptFieldsByIndex><field>1</field></encryptFieldsByIndex>"));

            new Encrypt().File(plain, cipher, config);

            string[] lines = File.ReadAllLines(cipher);
            Assert.Equal("extract of 2 rows", lines[0]);
            Assert.Equal("1", CsvParser.Split(lines[1])[0]);
            Assert.Equal("Smith", Decrypt(CsvParser.Split(lines[1])[1], Key, Salt));
            Assert.Equal("Jones", Decrypt(CsvParser.Split(lines[2])[1], Key, Salt));
        }

        [Fact]
        public void File_AqdFile_EncryptsValuesOfChosenFields()
        {
            // The second line has no FieldName pairs and must pass through unchanged.
            string plain = Plain("visit.aqd", "Rec FieldName=\"Surname\" Value=\"Smith\" FieldName=\"Practice\" Value=\"P42\"\nno fields\n");
            string cipher = Path.Combine(folder, "visit.enc");
            // The configured field "Sur" must still select "Surname", while "Practice" is left
            // alone.
            string config = Config(string.Format("<encryptAqd fileName=\"visit.aqd\"><key>{0}</key><salt>{1}</salt><format>X2</format>" +
                "<encryptFields><field>Sur</field></encryptFields></encryptAqd>", Key, Salt));

            new Encrypt().File(plain, cipher, config);

            string[] lines = File.ReadAllLines(cipher);
            // The regex pins the whole line, so text around the value must be unchanged and the
            // value must be uppercase hex.
            Match m = Regex.Match(lines[0], "^Rec FieldName=\"Surname\" Value=\"([0-9A-F]+)\" FieldName=\"Practice\" Value=\"P42\"$");
            Assert.True(m.Success, lines[0]);
            Assert.Equal("Smith", Decrypt(m.Groups[1].Value, Key, Salt));
            Assert.Equal("no fields", lines[1]);
        }

        [Fact]
        public void File_WritesMapWithEachDistinctValueOnce()
        {
            // Smith appears twice, so the map must list it once, in first-seen order: Smith, then
            // Jones.
            string plain = Plain("people.csv", "Surname\nSmith\nJones\nSmith\n");
            string map = Path.Combine(folder, "maps", "people.map");
            string config = Config(Csv("people.csv", "<encryptFieldsByName><field>Surname</field></encryptFieldsByName>",
                "<mapFilename>" + map + "</mapFilename>"));

            new Encrypt().File(plain, Path.Combine(folder, "people.enc"), config);

            string[] lines = File.ReadAllLines(map);
            Assert.Equal("ciphertext,plaintext", lines[0]);
            Assert.Equal(new[] { "Smith", "Jones" }, lines.Skip(1).Select(l => l.Split(',')[1]));
            // With a fixed key and IV, equal plaintexts give equal ciphertexts, so each map line's
            // ciphertext must decrypt to the plaintext beside it.
            Assert.All(lines.Skip(1), l => Assert.Equal(l.Split(',')[1], Decrypt(l.Split(',')[0], Key, Salt)));
        }

        [Fact]
        public void File_WritesCheckStringBack_AndALaterRunWithOtherSettingsIsRefused()
        {
            string plain = Plain("people.csv", "Surname\nSmith\n");
            string cipher = Path.Combine(folder, "people.enc");
            string fields = "<encryptFieldsByName><field>Surname</field></encryptFieldsByName>";
            // Two entries with the same fields, so the written-back file can be reused for
            // visits.csv as well.
            string config = Config(Csv("people.csv", fields), Csv("visits.csv", fields));

            new Encrypt().File(plain, cipher, config);

            string written = File.ReadAllText(config);
            // The check string must be 32 uppercase hex characters, and the key must still be
            // present in the written file.
            string check = Regex.Match(written, "<checkString>([0-9A-F]{32})</checkString>").Groups[1].Value;
            Assert.NotEqual("", check);
            Assert.Contains("<key>" + Key + "</key>", written);

            // The written settings keep every entry for later runs; the same settings with that
            // check string pass, another key with it is refused.
            new Encrypt().File(Plain("visits.csv", "Surname\nJones\n"), Path.Combine(folder, "visits.enc"), config);
            // This reruns with the file that now holds the check string, then with fresh settings
            // that give the same key and that check string; both must pass.
            new Encrypt().File(plain, cipher, config);
            new Encrypt().File(plain, cipher, Config(Csv("people.csv", fields, "<checkString>" + check + "</checkString>")));
            string otherKey = Config(Csv("people.csv", fields, "<checkString>" + check + "</checkString>", "ffffffffffffffffffffffffffffffff"));
            // A different key with that check string must throw and leave no file at the output
            // path, even though the earlier runs wrote one there.
            Assert.Throws<InvalidOperationException>(() => new Encrypt().File(plain, cipher, otherKey));
            Assert.False(File.Exists(cipher));
        }

        [Fact]
        public void File_AbortFromSubscriber_ReturnsWithoutOutputMapOrCheckString()
        {
            string plain = Plain("people.csv", "Surname\nSmith\n");
            string cipher = Plain("people.enc", "old output");
            string map = Path.Combine(folder, "people.map");
            string config = Config(Csv("people.csv", "<encryptFieldsByName><field>Surname</field></encryptFieldsByName>",
                "<mapFilename>" + map + "</mapFilename>"));
            int blocks = 0;
            Encrypt encrypt = new Encrypt();
            // The handler allows the first block (blocks becomes 1, and 1 < 2) and aborts on the
            // second (blocks becomes 2), so it runs exactly twice.
            encrypt.BeforeEncryptBlock += (object sender, ref bool go) => go = ++blocks < 2;

            encrypt.File(plain, cipher, config);

            Assert.Equal(2, blocks);
            // The output held "old output" before the run; after the abort, neither it nor the map
            // may exist, and the settings must not gain a check string.
            Assert.False(File.Exists(cipher));
            Assert.False(File.Exists(map));
            Assert.DoesNotContain("checkString", File.ReadAllText(config));
        }

        [Fact]
        public void File_TakesExactFileNameBeforeEarlierSuffixEntry_AndRefusesFileWithoutEntry()
        {
            string plain = Plain("people.csv", "Smith,John\n");
            string cipher = Path.Combine(folder, "people.enc");
            // "ple.csv" is an earlier entry matching the end of the name; the later entry gives
            // the full input path.
            string config = Config(
                Csv("ple.csv", "<encryptFieldsByIndex><field>0</field></encryptFieldsByIndex>"),
                Csv(plain, "<encryptFieldsByIndex><field>1</field></encryptFieldsByIndex>"));

            new Encrypt().File(plain, cipher, config);

            // The exact entry wins, so Smith at index 0 stays plain and John at index 1 is
            // encrypted.
            string[] row = CsvParser.Split(File.ReadAllLines(cipher)[0]);
            Assert.Equal("Smith", row[0]);
            Assert.Equal("John", Decrypt(row[1], Key, Salt));
            // A file that no entry matches must be refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => new Encrypt().File(Plain("people.txt", "x"), cipher, Config(Csv("people.csv", ""))));
        }
    }
}
