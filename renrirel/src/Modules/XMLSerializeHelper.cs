/*
 * Converts objects to and from XML strings and files, optionally passing them through one static
 * Rijndael cipher. CryptoInit must configure that cipher before EncryptAndSerialize or
 * DecryptAndDeserialize run. Because the cipher is shared, the most recent CryptoInit call sets
 * the key and IV for every caller in the process.
 */
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace renrirel.Modules
{
    public static class XMLSerializeHelper
    {
        public static void CryptoInit(string key, string IV)
        {
            cipher.KeySize = 256;
            // A 256-bit block is a Rijndael setting, not AES, so the IV must be 32 bytes. The Key
            // and IV setters reject arrays of any other length.
            cipher.BlockSize = 256;
            cipher.Padding = PaddingMode.ISO10126;
            cipher.Mode = CipherMode.CBC;
            cipher.Key = Encoding.ASCII.GetBytes(key);
            cipher.IV = Encoding.ASCII.GetBytes(IV);
        }
        public static string GetSerialized<T>(T obj)
        {
            var ser = new System.Xml.Serialization.XmlSerializer(typeof(T));

            var sb = new Utf8StringWriter();
            ser.Serialize(sb, obj);

            return sb.ToString();
        }

        public static T GetDeserialized<T>(string content)
        {
            var ser = new System.Xml.Serialization.XmlSerializer(typeof(T));

            var reader = new StringReader(content);

            return (T)ser.Deserialize(reader);
        }
        public static void SaveSerialized<T>(string filename, T obj)
        {
            File.WriteAllText(filename, GetSerialized<T>(obj), Encoding.UTF8);
        }
        public static T LoadDeserialized<T>(string filename)
        {
            return GetDeserialized<T>(File.ReadAllText(filename, Encoding.GetEncoding("utf-8")));
        }
        static RijndaelManaged cipher = new RijndaelManaged();
        public static void EncryptAndSerialize<T>(string filename, T obj)
        {
            ICryptoTransform encryptor = cipher.CreateEncryptor();

            // Deleting first means OpenOrCreate starts from an empty file; otherwise a shorter
            // ciphertext would leave old trailing bytes.
            if (File.Exists(filename))
                File.Delete(filename);

            using (FileStream stream = File.Open(filename, FileMode.OpenOrCreate))
            {
                // Disposing the CryptoStream writes the final padded block, so the file is
                // complete only once these using blocks end.
                using (CryptoStream crypto = new CryptoStream(stream, encryptor, CryptoStreamMode.Write))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(T));
                    ser.Serialize(crypto, obj);

                    stream.Flush();
                }
            }
        }

        public static T DecryptAndDeserialize<T>(string filename)
        {
            // Uses the key and IV current at the time of the call.
            ICryptoTransform cryptotrans = cipher.CreateDecryptor(cipher.Key, cipher.IV);

            using (FileStream stream = File.Open(filename, FileMode.Open, FileAccess.Read))
            {
                using (CryptoStream crypto = new CryptoStream(stream, cryptotrans, CryptoStreamMode.Read))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(T));
                    return (T)ser.Deserialize(crypto);
                }
            }
        }
    }
}
