using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    public class AutoRegisterTests
    {
        static readonly string Exe = Path.Combine(Programs.Bin, "AutoRegister.exe");

        static string Sha256(string text)
        {
            // Lowercase hex without dashes, 64 characters.
            return BitConverter.ToString(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLower();
        }

        [Fact]
        public void RestsTurnsServerListIntoCsvQueriesAndXml()
        {
            string dir = Programs.NewFolder();
            // Written in windows-1251, so the tool must read that code page. The Broken row
            // carries an IP that can't be parsed.
            File.WriteAllText(Path.Combine(dir, "servers.csv"),
                "Name;Code;IP;Company;Address;City\r\n" +
                "Кафе \"Ромашка\";7;10.1.2.3;ООО Ромашка;ул. Ленина, 1;Москва\r\n" +
                "Bar O'Neil;123456;10.0.0.0;Neil Ltd;Main st 5;Казань\r\n" +
                "Broken;12;not-an-ip;X;Y;Z\r\n", Encoding.GetEncoding("windows-1251"));

            var (code, output) = Programs.Run(Exe, "/rests", dir);

            Assert.Equal(0, code);
            Assert.Contains("Кафе \"Ромашка\"", output);
            // Each code becomes 23115 plus its last four digits, zero-padded: 7 gives 231150007
            // and 123456 gives 231153456. The router IP is the last octet minus one, wrapping 0 to
            // 255. An unparsable IP leaves the IP and hash empty.
            Assert.Equal(new[]
            {
                "Кафе \"Ромашка\";231150007;10.1.2.2;" + Sha256("10.1.2.2"),
                "Bar O'Neil;231153456;10.0.0.255;" + Sha256("10.0.0.255"),
                "Broken;231150012;;"
            }, File.ReadAllLines(Path.Combine(dir, "rests.csv")));
            string query = File.ReadAllText(Path.Combine(dir, "query.txt"));
            Assert.Equal(3, Regex.Matches(query, "INSERT INTO").Count);
            // The apostrophe is doubled inside the SQL literal.
            Assert.Contains("VALUES ('Bar O''Neil', 'Обслуживает Neil Ltd', 'TORMENEX', '" + Sha256("10.0.0.255") + "', '231153456', 'Казань', 'Main st 5'", query);
            var rests = XDocument.Load(Path.Combine(dir, "_out.xml")).Root.Elements("RestInfo").ToList();
            // The XML keeps the CSV row order, with an empty RouterIP for the row whose IP failed.
            Assert.Equal(new[] { "10.1.2.2", "10.0.0.255", "" }, rests.Select(r => r.Element("RouterIP").Value));
        }

        [Fact]
        public void UhidPrintsTheSameHardwareIdsOnEveryRun()
        {
            string dir = Programs.NewFolder();
            string md5 = Programs.Run(Exe, "/uhid", dir).output.Trim();
            string sha256 = Programs.Run(Exe, "/uhid2", dir).output.Trim();

            // /uhid prints an MD5 and /uhid2 a SHA-256, both lowercase hex. A second /uhid run
            // must print the same value.
            Assert.Matches("^[0-9a-f]{32}$", md5);
            Assert.Matches("^[0-9a-f]{64}$", sha256);
            Assert.Equal(md5, Programs.Run(Exe, "/uhid", dir).output.Trim());
        }

        [Fact]
        public void CodeIsSentToTheLicenceServerAndTheAnswerReported()
        {
            // This runs on a copy because the run writes AutoRegister.xml into its folder.
            string dir = Programs.CopyOfPrograms();
            string exe = Path.Combine(dir, "AutoRegister.exe");

            // The code "AB-12 cd" is reported as ab12cd: lowercased, with spaces and dashes
            // removed.
            var (code, output) = Programs.Run(exe, "\"AB-12 cd\"", dir);

            Assert.Equal(0, code);
            Assert.Matches(@"Gateway: \d+\.\d+\.\d+\.\d+", output);
            Assert.Matches("Object ident: [0-9a-f]{64}", output);
            Assert.Contains("<Message>Registration refused for code ab12cd</Message>", output);
            var report = XDocument.Load(Path.Combine(dir, "AutoRegister.xml")).Root;
            Assert.Equal("Registration refused for code ab12cd", report.Element("RegAnswer").Value);
            Assert.Equal("0", report.Element("RegResult").Value);

            // An empty argument makes the tool exit with code 255.
            Assert.Equal(255, Programs.Run(exe, "", dir).code);
        }
    }
}
