/*
 * Derives a machine fingerprint from WMI hardware data and exposes it as lowercase hex SHA-256 and
 * MD5 digests. GetInfo concatenates processor, BIOS, baseboard, card serial and system product
 * UUID values into one string. Each property hashes that string on first access and keeps the
 * result in a static field for the rest of the process. The SHA-256 value is part of license
 * signatures and request IDs, so any change to what GetInfo collects, or its order, changes the
 * fingerprint and makes existing licenses fail verification.
 */
using System;
using System.Management;
using System.Text;
using System.Security.Cryptography;

namespace renrirel.Modules
{
    public static class UHID
    {

        /// <summary>
        /// Uniq system ID using sha256
        /// </summary>
        public static string sha256
        {
            get
            {
                // Only a non-null result is cached, so if GetInfo throws, the next access runs the
                // WMI queries again.
                if (uhidSHA256 == null)
                    uhidSHA256 = GetUHID();
                return uhidSHA256;
            }
        }

        /// <summary>
        /// Uniq system ID using MD5
        /// </summary>
        public static string md5
        {
            get
            {
                if (uhidMD5 == null)
                    uhidMD5 = GetUniqueHardwaeId_MD5();
                return uhidMD5;
            }
        }
        static string uhidSHA256;
        static string uhidMD5;

        /// <summary>
        /// The salt is prefixed to the hardware string; both properties pass the default empty
        /// salt. ASCII encoding turns any non-ASCII character into '?' before hashing.
        /// </summary>
        static string GetUHID(string salt = "")
        {
            var info = GetInfo();

            //Create Byte array of the above string
            Byte[] originalBytes = Encoding.ASCII.GetBytes(salt + info);
            //Using SHA256 class in the System.Security.Cryptography namespace
            SHA256Managed SHhash = new SHA256Managed();

            // BitConverter separates bytes with hyphens; removing them leaves 64 hex characters.
            // The MD5 variant leaves 32.
            return BitConverter.ToString(SHhash.ComputeHash(originalBytes)).Replace("-", "").ToLower();
        }

        static string GetUniqueHardwaeId_MD5(string salt = "")
        {
            var info = GetInfo();
            Byte[] originalBytes = Encoding.ASCII.GetBytes(salt + info);
            MD5 MD5hash = new MD5CryptoServiceProvider();

            return BitConverter.ToString(MD5hash.ComputeHash(originalBytes)).Replace("-", "").ToLower();
        }

        static string GetInfo()
        {
            // Values are appended with no separators. StringBuilder.Append skips nulls, so a
            // missing property just shortens the string. The result also depends on WMI
            // enumeration order and on how many processors, cards and boards are reported.
            var strBuilder = new StringBuilder();
            //------WIN32_Processor------

            ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
            foreach (ManagementObject queryObj in searcher.Get())
            {
                strBuilder.Append(queryObj["NumberOfCores"]);
                strBuilder.Append(queryObj["ProcessorId"]);
                strBuilder.Append(queryObj["Name"]);
                strBuilder.Append(queryObj["SocketDesignation"]);
            }

            //------WIN32_BIOS------
            ManagementObjectSearcher searcher1 = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_BIOS");
            foreach (ManagementObject wmi1 in searcher1.Get())
            {
                strBuilder.Append(wmi1["Manufacturer"]);
                strBuilder.Append(wmi1["Name"]);
                strBuilder.Append(wmi1["Version"]);
            }

            //--------Motherbrd-------
            ManagementObjectSearcher searcher2 = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_BaseBoard");
            foreach (ManagementObject wmi2 in searcher2.Get())
            {
                strBuilder.Append(wmi2["Product"]);
            }

            //--------Video Cards Signs-------
            ManagementObjectSearcher searcher3 = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM CIM_Card");
            foreach (ManagementObject wmi3 in searcher3.Get())
            {
                strBuilder.Append(wmi3["SerialNumber"]?.ToString()); //raw string
                                                                     //IT COULD BE EMPTY!!
            }

            //-------- WMI: Win32_ComputerSystemProduct------------
            //first using UUID
            ManagementObjectSearcher searcher4 = new ManagementObjectSearcher("root\\CIMV2", "SELECT UUID FROM Win32_ComputerSystemProduct");
            foreach (ManagementObject wmi4 in searcher4.Get())
            {
                // No null check here, so a null UUID throws and the calling property fails.
                strBuilder.Append(wmi4["UUID"].ToString());
            }

            return strBuilder.ToString();
        }

    }
}
