/*
 * Registers this machine with a licensing server, or with /rests turns a semicolon-separated
 * server list into CSV, SQL insert and XML outputs. In registration mode Main loads any earlier
 * report from AutoRegister.xml beside the executable and finds the first IPv4 default gateway. It
 * then sets that gateway's last octet to 65 and sends the SHA-256 hex of the result as the object
 * ident, together with the code from the first argument. The license answer updates the report,
 * which is saved back. The /uhid and /uhid2 switches print a UHID value and return 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.IO;
using renrirel;
using renrirel.Modules;
using System.Net;
using System.Net.NetworkInformation;

namespace AutoRegister
{
    class Program
    {
        static int Main(string[] args)
        {
            // With no arguments the process exits with -1 before touching any file.
            if (args.Length < 1) return -1;

            if (args[0] == "/rests")
            {
                ProcessServerList();
                return 0;
            }

            if (args[0] == "/uhid")
            {
                Console.WriteLine(UHID.md5);
                return 0;
            }

            if (args[0] == "/uhid2")
            {
                Console.WriteLine(UHID.sha256);
                return 0;
            }

            string registrationCode = args[0];
            string filename = Path.Combine(Application.StartupPath, "AutoRegister.xml");
            ReportModel report = new ReportModel();
            if (File.Exists(filename))
            {
                // A missing or unreadable report falls back to a fresh one with zero counters, so
                // a corrupt file is overwritten by the save below.
                try
                {
                    report = XMLSerializeHelper.LoadDeserialized<ReportModel>(filename);
                }
                catch { }
            }

            IPAddress gw = GetDefaultGateway();
            if (gw == null)
            {
                Console.WriteLine("Gateway detection failed!");
                return -1;
            }
            string hostIP = gw.ToString();
            Console.WriteLine("Gateway: {0}", hostIP);
            report.Gateway = hostIP;
            byte[] ipBytes = gw.GetAddressBytes();
            ipBytes[3] = 65;
            hostIP = new IPAddress(ipBytes).ToString();

            string objectIdent = GetSHA256(hostIP);
            Console.WriteLine("Object ident: {0}", objectIdent);


            GalravoLicense license = new GalravoLicense(new Guid("00000000-0000-0000-0000-000000000000"), "lic.licensing.example:4631");
            RegAnswerModel answer = license.RegisterWithCode(registrationCode, objectIdent);
            Console.WriteLine("Answer:\r\n{0}", XMLSerializeHelper.GetSerialized<RegAnswerModel>(answer));
            // Success sets RegResult and counts the registration.
            if (answer.Success)
            {
                report.RegResult = 1;
                report.RegCount++;
            }
            else if(answer.Message.ToLower() == "Экземпляр уже зарегистририрован".ToLower())
            {
                // An answer matching the fixed message text, ignoring case, also marks the report
                // as registered but leaves RegCount unchanged.
                report.RegResult = 1;
            }
            report.RegAnswer = answer.Message;

            try
            {
                // A failed save makes the process return -1, even though the registration call
                // above has already run.
                XMLSerializeHelper.SaveSerialized<ReportModel>(filename, report);
            }
            catch { return -1; }

            // Blocks until a line of console input arrives before returning 0.
            Console.ReadLine();

            return 0;
        }


        public static IPAddress GetDefaultGateway()
        {
            // Keeps interfaces that are up and not loopback, flattens their gateway addresses and
            // keeps the first non-null IPv4 one in enumeration order; returns null when there is
            // none, which Main treats as failure.
            return NetworkInterface.GetAllNetworkInterfaces().Where(n => n.OperationalStatus == OperationalStatus.Up).Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback).SelectMany(n => n.GetIPProperties()?.GatewayAddresses).Select(g => g?.Address).Where(a => a != null).Where(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).FirstOrDefault();
        }

        private static void ProcessServerList()
        {
            string filename = "servers.csv";
            // Reads servers.csv from the current directory as Windows-1251 and skips the header
            // line; each row needs at least six fields in the order
            // Name;Code;IP;Company;Address;City.
            List<string> items = File.ReadLines(filename, Encoding.GetEncoding("windows-1251")).ToList();
            List<RestInfo> servers = items.Skip(1).Select(item =>
            {
                string[] fields = item.Split(';');
                return new RestInfo()
                {
                    Name = fields[0],
                    Code = fields[1],
                    IP = fields[2],
                    Company = fields[3],
                    Address = fields[4],
                    City = fields[5]
                };
            }).ToList();

            foreach(var r in servers)
            {
                IPAddress gw;
                if(IPAddress.TryParse(r.IP, out gw))
                {
                    byte[] ipBytes = gw.GetAddressBytes();
                    ipBytes[3]--;
                    gw = new IPAddress(ipBytes);
                    r.RouterIP = gw.ToString();
                    r.SHA256 = GetSHA256(r.RouterIP);
                }
                // Padding and then taking the last four characters yields a four-digit code under
                // the 23115 prefix: "7" becomes "231150007", and "123456" becomes "231153456".
                r.Code = "0000" + r.Code;
                r.Code = "23115" + r.Code.Substring(r.Code.Length - 4, 4);
                Console.WriteLine("{0,40} {1,10} {2,20} {3,5} {4,20} {5}", r.Name, r.Code, r.IP, r.Company, r.RouterIP, r.SHA256);
                // Both output files are appended to, so repeated runs accumulate rows.
                File.AppendAllText("rests.csv", string.Format("{0};{1};{2};{3}\r\n", r.Name, r.Code, r.RouterIP, r.SHA256));

                // Each row is stamped with the local time when it is built; the values are passed
                // through EscapeSql first.
                string template = @"INSERT INTO [dbo].[ObjectGroupsList] ([Name] ,[Description] ,[Group] ,[ObjectIdent] ,[Rk7Code] ,[City] ,[Adress] ,[CreationTime] ,[Deleted] ,[OwnerIndex]) VALUES ('{0}', '{1}', 'TORMENEX', '{2}', '{3}', '{4}', '{5}', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") +"', '0', '1')\r\n";
                template = string.Format(template, EscapeSql(r.Name), EscapeSql("Обслуживает " + r.Company), EscapeSql(r.SHA256), EscapeSql(r.Code), EscapeSql(r.City), EscapeSql(r.Address));
                File.AppendAllText("query.txt", template);
            }
            XMLSerializeHelper.SaveSerialized<List<RestInfo>>("_out.xml", servers);
        }

        private static string EscapeSql(string value)
        {
            // Doubles single quotes for SQL string literals, for example it's becomes it''s; null
            // stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        private static string GetSHA256(string text)
        {
            // Returns the lowercase 64-character hex SHA-256 of the text's UTF-8 bytes.
            byte[] textBytes = Encoding.UTF8.GetBytes(text);
            SHA256Managed sha2 = new SHA256Managed();
            byte[] sha = sha2.ComputeHash(textBytes);
            return BitConverter.ToString(sha).Replace("-", "").ToLower();
        }
    }

    /// <summary>
    /// Holds one servers.csv row plus the derived router address and hash; the empty-string
    /// defaults let unparsed rows still serialize.
    /// </summary>
    public class RestInfo
    {
        public string Name { get; set; } = "";
        public string Code { get; set; } = "";
        public string IP { get; set; } = "";
        public string Company { get; set; } = "";
        public string RouterIP { get; set; } = "";
        public string SHA256 { get; set; } = "";
        public string City { get; set; } = "";
        public string Address { get; set; } = "";
    }
}
