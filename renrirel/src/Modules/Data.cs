/*
 * XML contracts exchanged with the license server or stored in the license file, plus the
 * signature check for a license. XmlType, XmlElement and XmlArray attributes fix the element
 * names, so renaming a property keeps the wire format while changing an attribute string breaks
 * it. In LicenseData, UHID and LastError are XmlIgnore: they are never sent or stored and exist
 * only at run time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace renrirel.Modules
{
    [Serializable]
    [XmlType("RegRequestModel")]
    public class RegRequestModel
    {
        [XmlElement("UHID")]
        public string UHID { get; set; }
        [XmlElement("VCode")]
        public string VCode { get; set; }
        [XmlElement("ObjectIdent")]
        public string ObjectIdent { get; set; }
        [XmlElement("ComputerName")]
        public string ComputerName { get; set; }
        [XmlElement("ComputerInfo")]
        public string ComputerInfo { get; set; }
    }

    [Serializable]
    [XmlType("RegAnswerModel")]
    public class RegAnswerModel
    {
        [XmlElement("Success")]
        public bool Success { get; set; }
        [XmlElement("License")]
        public LicenseData License { get; set; }
        [XmlElement("Message")]
        public string Message { get; set; } = "";
        /// <summary>
        /// Mapped to the AppViewName element, not AppName.
        /// </summary>
        [XmlElement("AppViewName")]
        public string AppName { get; set; } = "";
    }

    [Serializable]
    [XmlType("LicenseRequestModel")]
    public class LicenseRequestModel
    {
        [XmlElement("LicenseRequest")]
        public string LicenseRequest { get; set; }
        [XmlElement("ComputerName")]
        public string ComputerName { get; set; }
        [XmlElement("ComputerInfo")]
        public string ComputerInfo { get; set; }
    }

    [Serializable]
    [XmlType("LicenseAnswerModel")]
    public class LicenseAnswerModel
    {
        [XmlElement("Success")]
        public bool Success { get; set; }
        [XmlElement("License")]
        public LicenseData License { get; set; }
        [XmlElement("Message")]
        public string Message { get; set; } = "";
    }

    [Serializable]
    [XmlType("LicenseData")]
    public class LicenseData
    {
        [XmlElement("AppGuid")]
        public Guid AppGuid { get; set; }
        [XmlElement("OfflineLicense")]
        public DateTime OfflineLicense { get; set; }
        [XmlElement("LicenseEnds")]
        public DateTime LicenseEnds { get; set; }
        [XmlArray("LicenseParams")]
        [XmlArrayItem("Param")]
        public List<string> LicenseParams { get; set; } = new List<string>();
        /// <summary>
        /// XmlSerializer writes this byte array as base64 text.
        /// </summary>
        [XmlElement("Signature")]
        public byte[] BytesFileSign { get; set; }
        [XmlIgnore]
        public string UHID { get; set; }
        [XmlIgnore]
        public string LastError { get; private set; }

        /// <summary>
        /// Rebuilds the signed message and verifies BytesFileSign against it with the given public
        /// key. Any exception, for example a null UHID or signature or a malformed key, returns
        /// false and appends its message to LastError.
        /// </summary>
        public bool IsValid(string publicKey)
        {
            // Reset on every call, then filled with the values that went into the message, so
            // after a false result it shows what was compared.
            LastError = "Details:";

            try
            {
                RSASign rsaSign = new RSASign();
                rsaSign.SetPublicKey(publicKey);

                // Concat appends after the 50-byte zero array instead of writing into it. The
                // message is 50 zero bytes, then the ASCII of the GUID text plus a fixed suffix,
                // both dates as dd.MM.yyyy and UHID. Only the day part of each date counts.
                byte[] message = new byte[50];
                message = message.Concat(Encoding.ASCII.GetBytes(AppGuid + "jalreren_service"))
                    .Concat(Encoding.ASCII.GetBytes(LicenseEnds.ToString("dd.MM.yyyy")))
                    .Concat(Encoding.ASCII.GetBytes(OfflineLicense.ToString("dd.MM.yyyy")))
                    .Concat(Encoding.ASCII.GetBytes(UHID)).ToArray();

                LastError += "\r\nApp: " + AppGuid;
                LastError += "\r\nLicenseEnds: " + LicenseEnds.ToString("dd.MM.yyyy");
                LastError += "\r\nOfflineLicense: " + OfflineLicense.ToString("dd.MM.yyyy");
                LastError += "\r\nUHID: " + UHID;

                return rsaSign.VerifyData(message, BytesFileSign);
            }
            catch (Exception ex)
            {
                LastError += "\r\nError: " + ex.Message;
                return false;
            }

        }
    }

}
