/*
 * Hashes every file under the directory given as the first argument and writes an XML list of the
 * results to signature.xml in that directory. Main walks the tree, skips hidden and system files
 * and the signature file itself, and builds one SignFile record per file from its path, size, last
 * write time, MD5 and SHA-256. It collects these in a Signature and saves it through
 * XMLSerializeHelper. That helper also offers encrypted save and load over one shared Rijndael
 * cipher whose key and IV are set by CryptoInit. Exit code is 1 on a missing argument, a missing
 * directory or any exception, and 0 otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
namespace MakeSignature
{
    /// <summary>
    /// build file signature
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Scan path not specified");
                return 1;
            }

            string scanDir = args[0];

            if (!Directory.Exists(scanDir))
            {
                Console.WriteLine("Scan path not found: " + scanDir);
                return 1;
            }

            Console.WriteLine("Scan path: " + scanDir);

            List<string> files;
            byte[] bytes;
            FileInfo localFileInfo;

            Signature result = new Signature();
            try
            {
                // All paths are listed before any are read. An exception on any file ends the run
                // in the catch below, before signature.xml is written.
                files = Directory.GetFiles(scanDir, "*", SearchOption.AllDirectories).ToList();
                Console.WriteLine("Files found: " + files.Count);

                foreach (var file in files)
                {
                    Console.WriteLine("In process:\r\n " + file);
                    // Matches only the signature file at the root, ignoring case. GetFiles returns
                    // paths that start with scanDir exactly as given, so the two strings line up.
                    if (file.ToLower() == Path.Combine(scanDir, "signature.xml").ToLower())
                    {
                        Console.WriteLine("Skipped");
                        continue;
                    }

                    localFileInfo = new FileInfo(file);

                    if ((localFileInfo.Attributes & FileAttributes.System) == FileAttributes.System
                        || (localFileInfo.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                    {
                        Console.WriteLine("Skipped");
                        continue;
                    }

                    // The whole file is loaded into memory, and both hashes are computed from this
                    // one buffer.
                    bytes = File.ReadAllBytes(file);
                    // FileName is the path with the scanDir prefix removed. For example, with
                    // scanDir "C:\data" and file "C:\data\sub\a.txt" the result is "\sub\a.txt".
                    // With "C:\data\" it is "sub\a.txt". The hex hashes are uppercased, giving 32
                    // characters for MD5 and 64 for SHA-256.
                    var signFile = new SignFile()
                    {
                        FileName = file.Substring(scanDir.Length, file.Length - scanDir.Length),
                        Modified = localFileInfo.LastWriteTime,
                        FileSize = localFileInfo.Length,
                        Md5 = GetMD5(bytes).ToUpper(),
                        Sha256 = GetSHA256(bytes).ToUpper()
                    };
                    result.FilesList.Add(signFile);
                    Console.WriteLine(" Ok\r\n " + signFile.ToString());
                }

                string outputFile = Path.Combine(scanDir, "signature.xml");
                XMLSerializeHelper.SaveSerialized(outputFile, result);
                Console.WriteLine("Signature saved: " + outputFile);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error:\r\n " + ex.Message);
                return 1;
            }
            return 0;
        }

        private static void CreateZipCopy(string file, string scanDir)
        {
            Console.WriteLine("Creating zip-copy...");
            // Replace removes every case-insensitive occurrence of scanDir, and the resulting
            // relative path stays lowercase. The folder for it is created under "_update_" in
            // scanDir.
            string localFile = file.ToLower().Replace(scanDir.ToLower(), "");
            string d = Path.GetDirectoryName(Path.Combine(Path.Combine(scanDir, "_update_"), localFile));
            if (!Directory.Exists(d)) Directory.CreateDirectory(d);
        }

        private static string GetSHA256(byte[] bytes)
        {
            SHA256Managed sha256 = new SHA256Managed();
            byte[] hash = sha256.ComputeHash(bytes);
            // BitConverter gives pairs such as "0A-1B", and removing the dashes leaves plain hex.
            return BitConverter.ToString(hash).Replace("-", "").ToLower();
        }

        private static string GetMD5(byte[] bytes)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] hash = md5.ComputeHash(bytes);
            return BitConverter.ToString(hash).Replace("-", "").ToLower();
        }
    }

    [Serializable]
    [XmlType("SignatureFile")]
    public class Signature
    {
        /// <summary>
        /// Kept only in memory, and not written to or read from the XML.
        /// </summary>
        [XmlIgnore]
        public string Name { get; set; }

        /// <summary>
        /// Serializes as a Collection element holding one File element per entry.
        /// </summary>
        [XmlArray("Collection"), XmlArrayItem("File")]
        public List<SignFile> FilesList { get; set; } = new List<SignFile>();
    }

    [Serializable]
    [XmlType("File")]
    public class SignFile
    {
        /// <summary>
        /// FileName is written as a child element. The other values are written as attributes. The
        /// defaults show up in the output for any field left unset.
        /// </summary>
        [XmlElement("FileName")]
        public string FileName { get; set; } = "Not defined";
        [XmlAttribute("Modified")]
        public DateTime Modified { get; set; } = default(DateTime);
        /// <summary>
        /// Main never sets Action, so each record it writes has "sync".
        /// </summary>
        [XmlAttribute("Action")]
        public string Action { get; set; } = "sync";
        [XmlAttribute("Size")]
        public long FileSize { get; set; } = -1;
        [XmlAttribute("MD5")]
        public string Md5 { get; set; } = "Not defined";
        [XmlAttribute("SHA256")]
        public string Sha256 { get; set; } = "Not defined";

        public override string ToString()
        {
            return string.Format("File: {0}; Size: {1}; Modified: {2}; MD5: {3}; SHA256: {4};",
                FileName,
                FileSize,
                Modified.ToString(),
                Md5,
                Sha256);
        }
    }

    public static class XMLSerializeHelper
    {
        /// <summary>
        /// One instance is shared by every call, so CryptoInit changes the key and IV for all later
        /// encrypt and decrypt calls.
        /// </summary>
        private static RijndaelManaged cipher = new RijndaelManaged();

        /// <summary>
        /// With 256-bit key and block sizes, key and IV must each be 32 ASCII characters (32
        /// bytes). Other lengths throw when assigned. BlockSize is set before IV so the IV length
        /// is checked against 256 bits.
        /// </summary>
        public static void CryptoInit(string key, string IV)
        {
            cipher.KeySize = 256;
            cipher.BlockSize = 256;
            cipher.Padding = PaddingMode.ISO10126;
            cipher.Mode = CipherMode.CBC;
            cipher.Key = System.Text.Encoding.ASCII.GetBytes(key);
            cipher.IV = System.Text.Encoding.ASCII.GetBytes(IV);
        }

        public static string GetSerialized<T>(T obj)
        {
            XmlSerializer xs = new XmlSerializer(typeof(T));
            // A plain StringWriter reports UTF-16, which would put encoding="utf-16" into the XML
            // declaration. This writer reports UTF-8 to match the file written later.
            TextWriter w = new Utf8StringWriter();
            xs.Serialize(w, obj);
            return w.ToString();
        }


        public static T GetDeserialized<T>(string content)
        {
            XmlSerializer xs = new XmlSerializer(typeof(T));
            TextReader r = new StringReader(content);
            return (T)xs.Deserialize(r);
        }

        public static void SaveSerialized<T>(string filename, T obj)
        {
            // File.WriteAllText writes UTF-8 without a byte order mark, which matches the declared
            // encoding.
            File.WriteAllText(filename, GetSerialized(obj));
        }


        public static T LoadDeserialized<T>(string filename)
        {
            return GetDeserialized<T>(File.ReadAllText(filename, System.Text.Encoding.GetEncoding("utf-8")));
        }

        public static void EncryptAndSerialize<T>(string filename, T obj)
        {
            ICryptoTransform encryptor = cipher.CreateEncryptor();
            // The file is deleted first because OpenOrCreate would otherwise keep the old bytes
            // past the end of a shorter new output.
            if (File.Exists(filename)) File.Delete(filename);

            using (FileStream fs = File.Open(filename, FileMode.OpenOrCreate))
            {
                using (CryptoStream cryptostream = new CryptoStream(fs, encryptor, CryptoStreamMode.Write))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(T));
                    xs.Serialize(cryptostream, obj);
                    fs.Flush();
                }
            }
        }

        public static T DecryptAndDeserialize<T>(string filename)
        {
            // Uses whatever Key and IV the shared cipher holds at this moment, so they must match
            // the values used for encryption.
            ICryptoTransform decryptor = cipher.CreateDecryptor(cipher.Key, cipher.IV);

            using (FileStream fs = File.Open(filename, FileMode.Open))
            {
                using (CryptoStream cryptostream = new CryptoStream(fs, decryptor, CryptoStreamMode.Read))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(T));
                    return (T)xs.Deserialize(cryptostream);
                }
            }
        }

        //https://stackoverflow.com/questions/5413065/xml-serialization-encoding-problem
        private class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                // A UTF-8 encoding without a byte order mark.
                get { return new UTF8Encoding(false); }
            }
        }

    }
}
