/*
 * Converts objects to and from XML with XmlSerializer, either as strings, as plain files, or as
 * files encrypted with one static Rijndael cipher. String serialization omits namespace
 * declarations and declares UTF-8, and the plain file methods wrap the string methods. The
 * encrypted methods share the cipher settings that CryptoInit sets, so a file can be read back
 * only with the same key and IV it was written with.
 */
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace AutoRegister
{
    public static class XMLSerializeHelper
    {
        class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                // Replaces the StringWriter's default UTF-16 encoding so that the XML declaration
                // reads utf-8, without a byte order mark.
                get { return new UTF8Encoding(false); }
            }
        }

        static RijndaelManaged cipher = new RijndaelManaged();

        public static void CryptoInit(string key, string IV)
        {
            cipher.KeySize = 256;
            // A 256-bit block size is allowed by Rijndael but not by AES; the key and IV strings
            // must each be 32 ASCII characters to match these sizes.
            cipher.BlockSize = 256;
            
            cipher.Padding = PaddingMode.ISO10126;
            cipher.Mode = CipherMode.CBC;

            cipher.Key = Encoding.ASCII.GetBytes(key);
            cipher.IV = Encoding.ASCII.GetBytes(IV);
        }

        public static string GetSerialized<T>(T obj)
        {
            XmlSerializer xsl = new XmlSerializer(typeof(T));
            TextWriter txtWriter = new Utf8StringWriter();

            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace keeps the xsi and xsd declarations
            // off the root element.
            ns.Add(string.Empty, string.Empty);

            xsl.Serialize(txtWriter, obj, ns);
            return txtWriter.ToString();
        }

        public static T GetDeserialized<T>(string content)
        {
            XmlSerializer xsl = new XmlSerializer(typeof(T));
            TextReader txtReader = new StringReader(content);
            return (T)xsl.Deserialize(txtReader);
        }

        public static void SaveSerialized<T>(string filename, T obj)
        {
            File.WriteAllText(filename, GetSerialized<T>(obj));
        }

        public static T LoadDeserialized<T>(string filename)
        {
            string content = File.ReadAllText(filename, System.Text.Encoding.GetEncoding("utf-8"));
            return GetDeserialized<T>(content);
        }

        public static void EncryptAndSerialize<T>(string filename, T obj)
        {
            ICryptoTransform encryptor = cipher.CreateEncryptor();

            // The old file is deleted first because OpenOrCreate does not truncate, so a shorter
            // new ciphertext would otherwise leave stale trailing bytes.
            if (File.Exists(filename))
                File.Delete(filename);
            using (FileStream fs = File.Open(filename, FileMode.OpenOrCreate))
            using (CryptoStream cs = new CryptoStream(fs, encryptor, CryptoStreamMode.Write))
            {
                XmlSerializer xsl = new XmlSerializer(typeof(T));
                xsl.Serialize(cs, obj);
                fs.Flush();
            }
        }

        public static T DecryptAndDeserialize<T>(string filename)
        {
            // Decryption fails on padding or XML parsing if the file was written with a different
            // key or IV.
            ICryptoTransform decryptor = cipher.CreateDecryptor(cipher.Key, cipher.IV);
            using (FileStream fs = File.Open(filename, FileMode.Open))
            using (CryptoStream cs = new CryptoStream(fs, decryptor, CryptoStreamMode.Read))
            {
                XmlSerializer xsl = new XmlSerializer(typeof(T));
                return (T)xsl.Deserialize(cs);
            }
        }
    }
}
