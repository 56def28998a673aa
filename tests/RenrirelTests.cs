/*
 * Exercises GalravoLicense and its registration dialog in-process. Each test gets a licence with
 * its own empty folder and a new AppGuid, and gathers its printLog messages into a list. The tests
 * cover a missing licence file, a file whose signature fails, and the server refusing both
 * registration and update. They also cover registration through the dialog, driven by
 * Programs.When inside the modal loop, and a dialog that stays open until an answer reports
 * success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using renrirel;
using renrirel.Forms;
using renrirel.Modules;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The licence server here is the stand-in of stubs/licence-server, which refuses everything.
    /// </summary>
    public class RenrirelTests
    {
        /// <summary>
        /// Each call uses a new folder, so no licence file exists there until a test writes one.
        /// </summary>
        static GalravoLicense NewLicense(List<string> log)
        {
            var license = new GalravoLicense(Programs.NewFolder(), "lic.license-host.example:4631") { AppGuid = Guid.NewGuid(), DebugMode = true };
            license.printLog += log.Add;
            return license;
        }

        [Fact]
        public void CheckLicenseIsFalseWithoutLicenceFile()
        {
            var log = new List<string>();
            Assert.False(NewLicense(log).CheckLicense());
            Assert.Equal(new[] { "License file not found!" }, log);
        }

        [Fact]
        public void CheckLicenseRefusesAFileWithoutValidSignature()
        {
            var log = new List<string>();
            GalravoLicense license = NewLicense(log);
            // Writes an encrypted licence file at the licence's own path, with a matching AppGuid
            // and dates a year ahead, but with a signature that is just a zero-filled 128-byte
            // array.
            XMLSerializeHelper.EncryptAndSerialize(license.LicenseFile, new LicenseData
            {
                AppGuid = license.AppGuid,
                LicenseEnds = DateTime.Now.AddYears(1),
                OfflineLicense = DateTime.Now.AddYears(1),
                BytesFileSign = new byte[128]
            });

            Assert.False(license.CheckLicense());
            Assert.Equal("License file incorrect!", log.First());
            // Even though the check fails, LicenseEnds has been read back from the file. Only the
            // date is compared, because DateTime.Now moves on between the two calls.
            Assert.Equal(DateTime.Now.AddYears(1).Date, license.LicenseEnds.Date);
        }

        [Fact]
        public void RegisterAndUpdateComeBackRefused()
        {
            GalravoLicense license = NewLicense(new List<string>());

            RegAnswerModel register = license.RegisterWithCode("AB-12 cd");
            LicenseAnswerModel update = license.UpdateLicense();

            Assert.False(register.Success);
            // The code is normalised before it is sent: "AB-12 cd" becomes "ab12cd", lowercased
            // with the hyphen and space removed.
            Assert.Equal("Registration refused for code ab12cd", register.Message);
            Assert.False(update.Success);
            Assert.Equal("Licence refused", update.Message);
        }

        [Fact]
        public void RegisterWithGuiSendsTheCodeAndShowsTheAnswer()
        {
            GalravoLicense license = NewLicense(new List<string>());
            string shown = null;
            // The handler is queued before RegisterWithGUI, which blocks in the dialog's modal
            // loop. The timer fires inside that loop: it fills in the code, clicks, reads the
            // label and closes the form, and the call then returns.
            Programs.When<frmRegister>(form =>
            {
                Programs.Field<TextBox>(form, "txtCode").Text = "XY-9";
                Programs.Click(form, "btnRegister");
                shown = Programs.Field<Label>(form, "lblMessage").Text;
                form.Close();
            });

            RegAnswerModel answer = license.RegisterWithGUI();

            Assert.Equal("Registration refused for code xy9", shown);
            Assert.Equal(shown, answer.Message);
        }

        [Fact]
        public void RegisterDialogClosesOnlyOnSuccess()
        {
            using (var form = new frmRegister())
            {
                bool success = false;
                // The handler echoes the code as the message and returns a success flag that the
                // test flips. The first click must therefore leave the form visible, and the
                // second must hide it.
                form.getRegister += (code, ident) => new RegAnswerModel { Success = success, Message = code };
                form.Show();
                Programs.Field<TextBox>(form, "txtCode").Text = "c1";
                Programs.Click(form, "btnRegister");
                Assert.True(form.Visible);
                success = true;
                Programs.Click(form, "btnRegister");
                Assert.False(form.Visible);
            }
        }
    }
}
