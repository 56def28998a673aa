/*
 * Builds a hardware identifier. GetInfo joins WMI properties of the processor, BIOS, baseboard,
 * cards and system product into one string, which is hashed with SHA-256 or MD5 and written as
 * uppercase hex without dashes. Each result is cached in a static field on first read, so reading
 * one property runs the WMI queries once per process. Reading both properties runs them twice.
 */
using System;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace Launcher.modules
{
    public static class UHID
    {
        /// <summary>
        /// Null means the value has not been computed yet.
        /// </summary>
        static string uhidSHA256 = null;
        static string uhidMD5 = null;
        public static string sha256 { 
            get {
                if (UHID.uhidSHA256 == null)
                    UHID.uhidSHA256 = GetUHID();
                return UHID.uhidSHA256;
            }          
        }

        public static string md5 {
            get {
                if (UHID.uhidMD5 == null)
                    UHID.uhidMD5 = GetUniqueHardwaeId_MD5();
                return UHID.uhidMD5;
            }
        }

        /// <summary>
        /// The salt is prepended to the hardware string; both callers pass none.
        /// </summary>
        static String GetUHID(string salt = "")
        {
            //geting data
            string info = GetInfo();
            //encoding to byte
            byte[] clearBytes = Encoding.ASCII.GetBytes(salt + info);
            //hashing data
            SHA256 sha = new SHA256Managed();
            byte[] hashedBytes = sha.ComputeHash(clearBytes);
            //return result as string
            return BitConverter.ToString(hashedBytes).Replace("-", "").ToUpper();
        }

        static String GetUniqueHardwaeId_MD5(string salt = "")
        {
            //geting data
            string info = GetInfo();
            //encoding to byte
            byte[] clearBytes = Encoding.ASCII.GetBytes(salt + info);
            //hashing data
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] hashedBytes = md5.ComputeHash(clearBytes);
            //return result as string
            return BitConverter.ToString(hashedBytes).Replace("-", "").ToUpper();
        }

        static string GetInfo()
        {
            StringBuilder result = new StringBuilder();

            //info about CPU
            ManagementObjectSearcher moSearcher1 = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
            // One pass per processor, in WMI's order. Null properties append nothing, so missing
            // values shorten the string without failing.
            foreach (ManagementObject wmi_HD in moSearcher1.Get())
            {
                result.Append(wmi_HD["NumberOfCores"]); //cores
                result.Append(wmi_HD["ProcessorId"]); //unique id
                result.Append(wmi_HD["Name"]); //name
                result.Append(wmi_HD["SocketDesignation"]); //slot cpu
            }
            //info about BIOS
            ManagementObjectSearcher moSearcher2 = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_BIOS");
            foreach (ManagementObject wmi_HD in moSearcher2.Get())
            {
                result.Append(wmi_HD["Manufacturer"]); //manufacturer
                result.Append(wmi_HD["Name"]); //name
                result.Append(wmi_HD["Version"]); //version
            }

            //info about motherboard
            ManagementObjectSearcher moSearcher3 = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_BaseBoard");
            foreach (ManagementObject wmi_HD in moSearcher3.Get())
            {
                result.Append(wmi_HD["Product"]); //product
            }

            //info about cards
            ManagementObjectSearcher moSearcher4 = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM CIM_Card");
            // Appends the serial of every card instance, one after another.
            foreach (ManagementObject wmi_HD in moSearcher4.Get())
            {
                result.Append(wmi_HD["SerialNumber"]); //serial id
            }


            //info about system
            ManagementObjectSearcher moSearcher5 = new ManagementObjectSearcher("root\\CIMV2", "SELECT UUID FROM Win32_ComputerSystemProduct");
            foreach (ManagementObject wmi_HD in moSearcher5.Get())
            {
                // The system product UUID goes last.
                result.Append(wmi_HD["UUID"]);
            }

            return result.ToString();
        }
    }
}
