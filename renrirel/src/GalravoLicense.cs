/*
 * Registers this install with a license server, fetches refreshed licenses, keeps the current
 * license in a local file and decides whether that file still permits running. RegisterWithGUI
 * shows a modal form whose getRegister event runs RegisterWithCode. RegisterWithCode posts a
 * hardware-bound request, checks the returned license's RSA signature and, if it passes, adopts
 * the license's AppGuid and writes the file. UpdateLicense posts a request ID derived from the
 * hardware hash and AppGuid and saves the license from a successful answer. CheckLicense reads the
 * file back and requires a valid signature, the expected AppGuid and both dates still ahead. Every
 * constructor initializes the static cipher in XMLSerializeHelper, which encrypted reads and
 * writes depend on.
 */
using System;
using System.Text;
using System.Net;
using renrirel.Modules;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.IO;
using renrirel.Forms;

namespace renrirel
{
    public class GalravoLicense
    {
        #region Public interface        
        public delegate void METHOD_PRINT_LOG(string text);
        /// <summary>
        /// Raised only through PrintLog, which only CheckLicense calls, and only when DebugMode is
        /// true.
        /// </summary>
        public event METHOD_PRINT_LOG printLog;
        public bool DebugMode { get; set; } = false;
        /// <summary>
        /// Recomputed on every read: the GUID's text with hyphens removed plus ".lic" inside
        /// WorkPath. For example, AppGuid 12345678-9abc-def0-1234-56789abcdef0 gives
        /// 123456789abcdef0123456789abcdef0.lic. Assigning AppGuid, as a successful registration
        /// does, therefore changes which file is used.
        /// </summary>
        public string LicenseFile { get { return Path.Combine(WorkPath, AppGuid.ToString().Replace("-", "") + ".lic"); } }
        /// <summary>
        /// Reads the file only while the cache is empty, then serves the cached license. Any
        /// failure, such as a missing or unreadable file, yields default(DateTime) instead of an
        /// exception.
        /// </summary>
        public DateTime LicenseEnds
        {
            get
            {
                try
                {
                    if (null == lastLicenseData)
                        ReadLicenseFile();
                    return lastLicenseData.LicenseEnds;
                }
                catch { return new DateTime(); }
            }
        }
        /// <summary>
        /// Shares the cache with LicenseEnds, so it reflects whichever license was last read,
        /// registered or updated.
        /// </summary>
        public DateTime OfflineLicense
        {
            get
            {
                try
                {
                    if (null == lastLicenseData)
                        ReadLicenseFile();
                    return lastLicenseData.OfflineLicense;
                }
                catch { return new DateTime(); }
            }
        }
        #endregion
        public string WorkPath { get; set; }
        public Guid AppGuid { get; set; }
        /// <summary>
        /// Cache behind the date properties. It is replaced by each ReadLicenseFile, by each
        /// successful registration answer (before its signature is checked) and by each successful
        /// update.
        /// </summary>
        LicenseData lastLicenseData;
        /// <summary>
        /// XML RSAKeyValue public key, parsed by RSAKeyExtensions.FromXmlString to verify license
        /// signatures. It can be set from outside but not read.
        /// </summary>
        public string PublicKey { private get; set; } = "<RSAKeyValue><Modulus>oN9LLJs9sUbOdJXiW/eOzqcQnajkvXwVotfcubqmFXSaVn4WPgHLYfJ9HpEHEzgw1JsxLg/HtNGYLDIhFqT9Ju16vQ4aY/J2wEcBicXog8tXeZ8ezBEiOmdFlFVdzcBCA5qCnIJrpVnmxNHjK+11162CKj6YzZT12aOdtrG/Fl0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        /// <summary>
        /// Credentials are attached to requests only when User is not empty and Pass is not null.
        /// </summary>
        public string User { private get; set; } = "lic";
        public string Pass { private get; set; } = "LICENSE_SERVICE_PASSWORD";
        public string LicenseHost { get; set; } = "lic.license-host.example:4631";
        /// <summary>
        /// Governs both reading and writing, so it must match the format the existing file was
        /// written in.
        /// </summary>
        public bool EncryptedLicenseFile { get; set; } = true;

        /// <summary>
        /// Holds the last deserialized registration answer, including its License. RegisterWithGUI
        /// returns this object rather than the trimmed copy RegisterWithCode returns. A failed
        /// request leaves the previous value in place.
        /// </summary>
        RegAnswerModel lastRegAnswer = new RegAnswerModel();
        LicenseAnswerModel lastLicenseAnswer = new LicenseAnswerModel();

        /// <summary>
        /// CryptoInit turns each string into ASCII bytes. Exactly 32 characters give the 256 bits
        /// required by the key and block size it sets.
        /// </summary>
        string encryptionKey = "ENCRYPTION_KEY_PLACEHOLDER_32B__"; //      32 length
        string encryptionIV = "ENCRYPTION_IV_PLACEHOLDER_32B___";//        32 length

        #region Konstruktors

        /// <summary>
        /// Init without params
        /// </summary>
        public GalravoLicense()
        {
            // AppGuid stays Guid.Empty until it is set or taken from a registration answer, so
            // LicenseFile is named from the empty GUID before then.
            WorkPath = Application.StartupPath;
            XMLSerializeHelper.CryptoInit(encryptionKey, encryptionIV);
        }

        public GalravoLicense(string licenseHost)
        {
            WorkPath = Application.StartupPath;
            LicenseHost = licenseHost;
            XMLSerializeHelper.CryptoInit(encryptionKey, encryptionIV);
        }

        /// <summary>
        /// Init with content path
        /// </summary>
        /// <param name="appPath"></param>
        public GalravoLicense(string appPath, string licenseHost = "lic.license-host.example:4631")
        {
            // A call with one string argument binds to the licenseHost-only constructor, because
            // C# prefers the overload that needs no default arguments, so this one is reached only
            // with two arguments. A missing folder is rejected before any field is set.
            if (!Directory.Exists(appPath))
                throw new ArgumentException("Директория программы не существует");

            WorkPath = appPath;
            LicenseHost = licenseHost;
            XMLSerializeHelper.CryptoInit(encryptionKey, encryptionIV);
        }

        /// <summary>
        /// Init with specific parameters
        /// </summary>
        public GalravoLicense(Guid appGuid, string licenseHost = "lic.license-host.example:4631")
        {
            WorkPath = Application.StartupPath;
            // CheckLicense compares the file's AppGuid with this value. A successful registration
            // still overwrites it with the server's value.
            AppGuid = appGuid;
            LicenseHost = licenseHost;
            XMLSerializeHelper.CryptoInit(encryptionKey, encryptionIV);
        }
        #endregion
        #region MainMethods
        public RegAnswerModel RegisterWithGUI()
        {
            // Blocks until the dialog closes. Each getRegister raised by the form runs
            // RegisterWithCode, and afterwards the last stored server answer is returned. If
            // nothing was sent, that is the previous answer or an unsuccessful default.
            using (frmRegister regform = new frmRegister())
            {
                regform.getRegister += RegisterWithCode;
                regform.ShowDialog();
                return lastRegAnswer;
            }
        }

        public RegAnswerModel RegisterWithCode(string vCode, string objectIdent = null)
        {
            // The code is lower-cased and stripped of spaces and hyphens, so "AB-12 CD" becomes
            // "ab12cd". objectIdent gets the same treatment when it is given.
            RegRequestModel reg = new RegRequestModel()
            {
                VCode = vCode.ToLower().Replace(" ", "").Replace("-", ""),
                UHID = UHID.sha256,
                ComputerName = Environment.MachineName,
                ObjectIdent = objectIdent?.ToLower().Replace(" ", "").Replace("-", "")
            };

            string serialized_string = XMLSerializeHelper.GetSerialized<RegRequestModel>(reg);

            using (WebClient wb = new WebClient())
            {
                // ServicePointManager is static, so this callback applies to every HTTPS request
                // in the process. It accepts a certificate only when no SSL policy errors were
                // reported.
                ServicePointManager.ServerCertificateValidationCallback = delegate (Object obj, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors) { return errors == SslPolicyErrors.None; };

                if (User != "" && Pass != null)
                    wb.Credentials = new NetworkCredential(User, Pass);
                wb.Headers[HttpRequestHeader.ContentType] = "application/xml";
                wb.Headers[HttpRequestHeader.Accept] = "application/xml";

                var uri = new Uri(string.Format("https://{0}/lic/register", LicenseHost));
                // Failures from the request, decoding or deserialization are caught and returned
                // as an unsuccessful answer carrying the exception message.
                try
                {
                    var response = wb.UploadString(uri, serialized_string);
                    // Maps the string's characters to windows-1251 bytes and decodes those bytes
                    // as UTF-8 before parsing. Non-ASCII text therefore reaches the deserializer
                    // differently from how UploadString returned it.
                    response = Encoding.GetEncoding("utf-8").GetString(Encoding.GetEncoding("windows-1251").GetBytes(response));
                    lastRegAnswer = XMLSerializeHelper.GetDeserialized<RegAnswerModel>(response);

                    if (lastRegAnswer.Success)
                    {
                        // The license is created if absent and stamped with this machine's hash,
                        // because UHID is never serialized. IsValid signs over UHID, so a license
                        // signed for other hardware fails the check below.
                        if (lastRegAnswer.License == null)
                            lastRegAnswer.License = new LicenseData();
                        lastRegAnswer.License.UHID = UHID.sha256;
                        lastLicenseData = lastRegAnswer.License;

                        if (!lastRegAnswer.License.IsValid(PublicKey))
                            return new RegAnswerModel() { Success = false, Message = "Ошибка лицензии" };
                        else
                        {
                            // Only a verified license is adopted. AppGuid must be assigned before
                            // saving because LicenseFile takes its file name from it.
                            AppGuid = lastRegAnswer.License.AppGuid;
                            SaveLicenseInfo(LicenseFile, lastRegAnswer.License);
                        }
                    }

                    // The trimmed copy leaves out the License object.
                    return new RegAnswerModel() { Success = lastRegAnswer.Success, Message = lastRegAnswer.Message, AppName = lastRegAnswer.AppName };
                }
                catch (Exception e)
                {
                    return new RegAnswerModel() { Success = false, Message = e.Message };
                }
            }
        }

        public LicenseAnswerModel UpdateLicense()
        {
            // The answer's license is saved as received, under the file name from the current
            // AppGuid. Its signature is checked later, when CheckLicense reads the file and
            // ReadLicenseFile stamps UHID.
            var uri = new Uri(string.Format("https://{0}/lic/getlicense", LicenseHost));
            using (WebClient wb = new WebClient())
            {
                ServicePointManager.ServerCertificateValidationCallback = delegate (Object obj, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors) { return errors == SslPolicyErrors.None; };
                if (User != "" && Pass != null)
                    wb.Credentials = new NetworkCredential(User, Pass);
                wb.Headers[HttpRequestHeader.ContentType] = "application/xml";
                wb.Headers[HttpRequestHeader.Accept] = "application/xml";
                try
                {
                    LicenseRequestModel reg = new LicenseRequestModel()
                    {
                        LicenseRequest = GenerateRequestID(),
                        ComputerName = Environment.MachineName
                    };

                    string serialized_string = XMLSerializeHelper.GetSerialized<LicenseRequestModel>(reg);

                    var response = wb.UploadString(uri, serialized_string);
                    response = Encoding.GetEncoding("utf-8").GetString(Encoding.GetEncoding("windows-1251").GetBytes(response));
                    lastLicenseAnswer = XMLSerializeHelper.GetDeserialized<LicenseAnswerModel>(response);

                    if (lastLicenseAnswer.Success)
                    {
                        lastLicenseData = lastLicenseAnswer.License;
                        SaveLicenseInfo(LicenseFile, lastLicenseAnswer.License);
                        return new LicenseAnswerModel() { Success = lastLicenseAnswer.Success, Message = lastLicenseAnswer.Message };
                    }
                    else
                    {
                        // Only the server's message is passed on; the stored license and file are
                        // left unchanged.
                        return new LicenseAnswerModel() { Success = false, Message = lastLicenseAnswer.Message };
                    }
                }
                catch (Exception e)
                {
                    return new LicenseAnswerModel() { Success = false, Message = e.Message };
                }
            }
        }

        public bool CheckLicense()
        {
            // Checks stop at the first failure, in this order: file present, signature valid,
            // AppGuid matches, offline date ahead, end date ahead. Each failure returns false.
            if (!File.Exists(LicenseFile))
            {
                if (DebugMode) PrintLog($"License file not found!");
                return false;
            }

            try
            {
                // Reads the disk on every call instead of using the cache, so changes to the file
                // are seen, and the cache is refreshed as a side effect.
                var license = ReadLicenseFile();

                if (!license.IsValid(PublicKey))
                {
                    if (DebugMode) { PrintLog($"License file incorrect!"); PrintLog(license.LastError); }
                    return false;
                }
                if (license.AppGuid != AppGuid)
                {
                    if (DebugMode) PrintLog($"Wrong app!");
                    return false;
                }
                // Compared with local DateTime.Now including time of day, so a date whose time
                // part is midnight fails from the start of that day.
                if (license.OfflineLicense < DateTime.Now)
                {
                    if (DebugMode) PrintLog($"Offline license expired!");
                    return false;
                }
                if (license.LicenseEnds < DateTime.Now)
                {
                    if (DebugMode) PrintLog($"License expired!");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions raised while reading, decrypting or verifying become false rather
                // than reaching the caller.
                if (DebugMode) PrintLog($"License check error: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Read license file
        /// </summary>
        /// <returns></returns>
        LicenseData ReadLicenseFile()
        {
            // Throws when the file is missing; both date properties and CheckLicense catch this.
            if (!File.Exists(LicenseFile))
                throw new ArgumentException("Файл лицензии не найден");

            LicenseData res;

            if (EncryptedLicenseFile)
                res = XMLSerializeHelper.DecryptAndDeserialize<LicenseData>(LicenseFile);
            else
                res = XMLSerializeHelper.LoadDeserialized<LicenseData>(LicenseFile);
            // UHID is XmlIgnore and so absent from the file. Signature verification therefore uses
            // this machine's hash, never a value stored in the file.
            res.UHID = Modules.UHID.sha256;
            lastLicenseData = res;
            return res;
        }

        /// <summary>
        /// Save license to license file
        /// </summary>
        /// <param name="file">File path to save licence to</param>
        void SaveLicenseInfo(string file, LicenseData licenseData)
        {
            // Either branch replaces any existing file at that path.
            if (EncryptedLicenseFile)
                XMLSerializeHelper.EncryptAndSerialize(file, licenseData);
            else
                XMLSerializeHelper.SaveSerialized(file, licenseData);
        }

        /// <summary>
        /// Generate request ID for license update
        /// </summary>
        /// <returns></returns>
        string GenerateRequestID()
        {
            SHA256 sha256 = new SHA256Managed();
            // The ASCII text of hardware hash, GUID and a fixed suffix is hashed twice with
            // SHA-256. BitConverter output is uppercase with hyphens, so the result after Replace
            // and ToLower is 64 lowercase hex digits.
            string hex = BitConverter.ToString(sha256.ComputeHash(sha256.ComputeHash(Encoding.ASCII.GetBytes(Modules.UHID.sha256 + AppGuid.ToString() + "REQUEST_ID_SALT"))));
            return hex.Replace("-", String.Empty).ToLower();
        }

        void PrintLog(string text)
        {
            // The null-conditional invoke makes logging a no-op when nothing is subscribed.
            printLog?.Invoke(text);
        }
        #endregion
    }
}
