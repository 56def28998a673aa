/*
 * Verifies RSA signatures using a public key supplied as an RSAKeyValue XML string. RSASign wraps
 * one RSACryptoServiceProvider: SetPublicKey loads the key, and VerifyData then hashes the data
 * with SHA-1 and checks the signature against it. RSAKeyExtensions converts between that XML form
 * and RSAParameters by hand, decoding or encoding each base64 child element.
 */
using System;
using System.Xml;
using System.Security.Cryptography;

namespace renrirel.Modules
{
    public class RSASign
    {
        private RSACryptoServiceProvider rsaAlg;

        public RSASign()
        {
            rsaAlg = new RSACryptoServiceProvider();
        }

        public void SetPublicKey(string publicXML)
        {
            // Called in static form because AsymmetricAlgorithm declares an instance
            // FromXmlString, and rsaAlg.FromXmlString(...) would bind to that instead of this
            // extension.
            RSAKeyExtensions.FromXmlString(rsaAlg, publicXML);
        }

        public bool VerifyData(byte[] bData, byte[] bSign)
        {
            // Uses PKCS#1 v1.5 padding with SHA-1, returning false on mismatch.
            return rsaAlg.VerifyData(bData, new SHA1CryptoServiceProvider(), bSign);
        }
    }


    public static class RSAKeyExtensions
    {

        public static void FromXmlString(this RSA rsa, string xmlString)
        {
            RSAParameters parameters = new RSAParameters();

            XmlDocument xmlDoc = new XmlDocument();
            // With a null XmlResolver, LoadXml resolves no external entities or DTD references.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlString);

            // Only the root name is checked: unknown children are ignored, and empty elements
            // leave their parameter null. A public key therefore needs only Modulus and Exponent.
            if (xmlDoc.DocumentElement.Name.Equals("RSAKeyValue"))
            {
                foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
                {
                    switch (node.Name)
                    {
                        case "Modulus": parameters.Modulus = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
                        case "Exponent": parameters.Exponent = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
                        case "P": parameters.P = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
                        case "Q": parameters.Q = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
                        case "DP": parameters.DP = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
                        case "DQ": parameters.DQ = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
                        case "InverseQ": parameters.InverseQ = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
                        case "D": parameters.D = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
                    }
                }
            }
            else
            {
                throw new Exception("Invalid XML RSA key.");
            }

            rsa.ImportParameters(parameters);
        }

        public static string ToXmlString(this RSA rsa, bool includePrivateParameters)
        {
            RSAParameters parameters = rsa.ExportParameters(includePrivateParameters);

            // All eight elements are always written. string.Format prints null arguments as empty
            // text, so without private parameters those come out as empty elements, which
            // FromXmlString reads back as null.
            return string.Format("<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent><P>{2}</P><Q>{3}</Q><DP>{4}</DP><DQ>{5}</DQ><InverseQ>{6}</InverseQ><D>{7}</D></RSAKeyValue>",
                   parameters.Modulus != null ? Convert.ToBase64String(parameters.Modulus) : null,
                   parameters.Exponent != null ? Convert.ToBase64String(parameters.Exponent) : null,
                   parameters.P != null ? Convert.ToBase64String(parameters.P) : null,
                   parameters.Q != null ? Convert.ToBase64String(parameters.Q) : null,
                   parameters.DP != null ? Convert.ToBase64String(parameters.DP) : null,
                   parameters.DQ != null ? Convert.ToBase64String(parameters.DQ) : null,
                   parameters.InverseQ != null ? Convert.ToBase64String(parameters.InverseQ) : null,
                   parameters.D != null ? Convert.ToBase64String(parameters.D) : null);
        }
    }
}
