/*
 * Runs MakeSignature.exe as a child process and checks what it does. One test builds a small
 * folder tree and runs the program over it twice. It then checks the signature.xml written into
 * that folder for the relative file names, the sizes and the MD5 and SHA256 hashes. The other test
 * checks that an empty or absent scan path ends with exit code 1 and the matching message.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    public class MakeSignatureTests
    {
        static readonly string Exe = Path.Combine(Programs.Bin, "MakeSignature.exe");

        [Fact]
        public void ManifestListsEveryFileWithSizeAndHashes()
        {
            string dir = Programs.NewFolder();
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            File.WriteAllText(Path.Combine(dir, "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(dir, "sub", "b.dat"), "beta!");

            // The first run creates the manifest inside the scanned folder. The second run, whose
            // output and manifest are checked, must report "Skipped".
            Assert.Equal(0, Programs.Run(Exe, dir, dir).code);
            var (code, output) = Programs.Run(Exe, dir, dir);

            Assert.Equal(0, code);
            Assert.Contains("Skipped", output);
            var files = XDocument.Load(Path.Combine(dir, "signature.xml")).Root.Element("Collection").Elements("File").ToList();
            // Names are rooted at the scanned folder and use forward slashes. Matching this exact
            // pair shows that signature.xml itself is left out. Sorting makes the check
            // independent of manifest order.
            Assert.Equal(new[] { "/a.txt", "/sub/b.dat" }, files.Select(f => f.Element("FileName").Value).OrderBy(n => n));
            XElement b = files.Single(f => f.Element("FileName").Value == "/sub/b.dat");
            byte[] bytes = File.ReadAllBytes(Path.Combine(dir, "sub", "b.dat"));
            // Size is the byte length: "beta!" is written as five single-byte UTF-8 characters.
            Assert.Equal("5", b.Attribute("Size").Value);
            // The expected hash is uppercase hex without separators, which is what
            // BitConverter.ToString gives once its dashes are removed.
            Assert.Equal(BitConverter.ToString(MD5.Create().ComputeHash(bytes)).Replace("-", ""), b.Attribute("MD5").Value);
            Assert.Equal(BitConverter.ToString(SHA256.Create().ComputeHash(bytes)).Replace("-", ""), b.Attribute("SHA256").Value);
        }

        [Fact]
        public void MissingOrUnknownFolderEndsWithCodeOne()
        {
            string dir = Programs.NewFolder();
            var none = Programs.Run(Exe, "", dir);
            var missing = Programs.Run(Exe, Path.Combine(dir, "nothing"), dir);

            // An empty argument must print exactly this message and nothing else, once trimmed.
            Assert.Equal((1, "Scan path not specified"), (none.code, none.output.Trim()));
            Assert.Equal(1, missing.code);
            Assert.Contains("Scan path not found", missing.output);
        }
    }
}
