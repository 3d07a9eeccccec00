// 004 setup and licence: the licence gate as the components meet it with no licence installed,
// the licence import, and the work behind the gate done by calling SYRONIXLicense directly with
// licence records the test builds and encrypts in memory, as LicenseGenerator composes them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using SYRONIX.GH.Setup;
using SYRONIX.Utils;
using Xunit;
using static SYRONIX.Tests.RobotProgramTests;

namespace SYRONIX.Tests
{
    /// <summary>
    /// These tests expect no licence file to be installed. The import test deletes its copy again.
    /// </summary>
    public class LicenceTests
    {
        public LicenceTests() => Plugin.Load();

        /// <summary>
        /// Relaxed escaping keeps the non-ASCII holder name literal in the JSON, so its absence
        /// from the ciphertext is a real check.
        /// </summary>
        private static readonly JsonSerializerOptions Relaxed = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>The fields LicenseGenerator writes: this version, a user's licence for Plastic and WAAM.</summary>
        private static SYRONIXLicenseData_Json Record(int beginDaysAgo, int period, int type, int belonging, string id) => new SYRONIXLicenseData_Json
        {
            SYRONIXVer = SYRONIXVersion.SYRONIXVersionNumbering(),
            SYRONIXVerAsInt = SYRONIXVersion.SYRONIXVersionNumberingAsInt(),
            LicenseBeginningUTC = DateTime.UtcNow.AddDays(-beginDaysAgo).ToString(CultureInfo.InvariantCulture),
            LicensePeriod = period,
            LicensebelongingType = belonging,
            MACAddressOrUSBID = id,
            Authority = (int)SYRONIXLicense.LicenseAuthority.User,
            Type = type,
            Package = new[] { 1, 2 },
            HolderName = "김하늘",
            HolderCompany = "Works",
            HolderEmail = "holder@example.com",
        };

        /// <summary>
        /// This is the MAC that the plug-in's own component reports, so a record bound to it passes
        /// the machine check.
        /// </summary>
        private static string ThisMachinesMac()
        {
            var mac = new GetMACAddress();
            Solve(mac);
            return ((GH_String)Out(mac, 0).Single()).Value;
        }

        /// <summary>
        /// A licence begun 10 days ago with a 30-day period has 20 days less a moment left, shown
        /// as 19. A beginning 40 days ago is past the period. A beginning 5 days ahead is refused
        /// on its own. Any MAC or USB id other than this machine's fails.
        /// </summary>
        [Theory]
        [InlineData(10, 30, 0, 0, null, "Available", "License left days: 19.")]
        [InlineData(40, 30, 0, 0, null, "Expired", "License expired")]
        [InlineData(100, 365, 2, 0, null, "Expired", "License expired")] // a trial runs 90 days
        [InlineData(10, 30, 0, 0, "000000000000", "Expired", "Wrong MAC address")]
        [InlineData(10, 30, 0, 1, "NO-SUCH-HUB", "Expired", "Wrong USBID. ")]
        [InlineData(-5, 30, 0, 0, null, "Expired", "License issue date could change license usage. Please contact : info@vendor.example")]
        public void AnEncryptedLicenceIsAvailableOnlyInItsPeriodOnTheMachineItNames(int beginDaysAgo, int period, int type, int belonging, string id, string availability, string line)
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // dates are written and read culture-free
            try
            {
                string json = JsonSerializer.Serialize(Record(beginDaysAgo, period, type, belonging, id ?? ThisMachinesMac()), Relaxed);
                string encrypted = SYRONIXLicense.SYRONIXEncrypt(json);
                // The holder name must not appear in plain form in the encrypted text.
                Assert.DoesNotContain("김하늘", encrypted);
                string decrypted = SYRONIXLicense.SYRONIXDecrypt(encrypted);
                Assert.Equal(json, decrypted);

                // GERTYGHLicense's path once the file is read.
                var licence = new SYRONIXLicense();
                var record = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(decrypted);
                // Availability is worked out first, and the first line of compose reports it.
                licence.licenseAvailability(record);
                List<string> status = licence.licenseCompose(record);

                Assert.Equal("License availability: " + availability, status[0]);
                Assert.Contains(status, s => s.StartsWith(line, StringComparison.Ordinal));
                // Holder details are checked only for an available licence.
                if (availability == "Available") Assert.Contains("Holder's name: 김하늘", status);
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void TheReaderShowsALicenceFileWrittenAsTheGeneratorWritesIt()
        {
            // A new folder is used for each run and is removed in finally.
            string folder = Path.Combine(Path.GetTempPath(), "licence-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Asia/Taipei"); // the time left is counted in UTC, as the beginning is stored
            // Without clearing the cache, .NET keeps the local zone it read before TZ was changed.
            TimeZoneInfo.ClearCachedData();
            try
            {
                // This is a trial begun 100 days ago. The 90-day trial limit gives -10 days left,
                // whatever the 365-day period says.
                var record = Record(100, 365, (int)SYRONIXLicense.LicenseType.Trial, 0, "0A1B2C3D4E5F");
                string file = folder + "/SYRONIX_Works_Kim_License_LC.txt";
                using (var writer = new StreamWriter(file)) writer.WriteLine(SYRONIXLicense.SYRONIXEncrypt(JsonSerializer.Serialize(record, Relaxed)));

                string text = SYRONIXLicense.licenseRead(new GH_String(file));
                var shown = new SYRONIXLicense().licenseInfoJustShow(JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(SYRONIXLicense.SYRONIXDecrypt(text)));

                Assert.Equal("Holder's name: 김하늘", shown[0]);
                Assert.StartsWith("Register date: " + record.LicenseBeginningUTC + ", License left days: -10.00:00:0", shown[4]);
                // Package ids 1 and 2 are listed by name, each followed by a comma and a space,
                // including the last.
                Assert.Equal(new[] { "License type = 'MACAddress', ID = 0A1B2C3D4E5F", "License holder: User", "License type: Trial", "Available packages: Plastic, WAAM, " }, shown.Skip(5));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void WithoutALicenceTheStatusReportsTheGateAndTheLicenceToolsAreNotCreated()
        {
            // A licence left over at this path would change every result below.
            Assert.False(File.Exists(SYRONIXDirectory.SYRONIXLicDir()));

            var status = new GERTYGHLicense();
            var usb = new GetUSBIDs();
            Solve(status, usb);
            Assert.Equal(new[] { "License was not detected" }, status.RuntimeMessages(GH_RuntimeMessageLevel.Error));
            Assert.Empty(Out(status, 0));
            Assert.Empty(usb.RuntimeMessages(GH_RuntimeMessageLevel.Error)); // the hubs this machine has, if any
            // Each USB id is the third backslash-separated part of its device string, so a\b\c
            // gives c.
            Assert.Equal(Out(usb, 0).Select(d => d.ToString().Split('\\')[2]), Out(usb, 1).Select(v => v.ToString()));

            foreach (Type type in new[] { typeof(LicenseReader), typeof(LicenseGenerator), typeof(LicenseDB) })
                Assert.Equal("License was not detected", Assert.Throws<TargetInvocationException>(() => Activator.CreateInstance(type)).InnerException.Message);
        }

        [Fact]
        public void TheImportCopiesOnlyASysFileToTheLicencePathAndAFileThatIsNoLicenceStaysRefused()
        {
            string installed = SYRONIXDirectory.SYRONIXLicDir();
            Assert.False(File.Exists(installed));
            // The source gets a .sys extension, the one the import accepts. The same path ending
            // in .license is refused and nothing is installed.
            string source = Path.Combine(Path.GetTempPath(), "licence-tests-" + Guid.NewGuid().ToString("N") + ".sys");
            File.WriteAllText(source, "no licence");
            try
            {
                var refused = new FileImportAndExport();
                Set(refused, 0, Path.ChangeExtension(source, ".license"));
                Set(refused, 1, true);
                Solve(refused);
                Assert.Equal(new[] { "It is required to provide a encrypted license file, end of license file ends with .license" }, refused.RuntimeMessages(GH_RuntimeMessageLevel.Error));
                Assert.False(File.Exists(installed));

                var import = new FileImportAndExport();
                Set(import, 0, source);
                Set(import, 1, true);
                Solve(import);
                Assert.Empty(import.RuntimeMessages(GH_RuntimeMessageLevel.Error));
                // The content is copied as it is, with no check that it is a licence.
                Assert.Equal("no licence", File.ReadAllText(installed));

                var status = new GERTYGHLicense();
                Solve(status);
                // The copied text is no licence, so the status still gives one error and no
                // output.
                Assert.Single(status.RuntimeMessages(GH_RuntimeMessageLevel.Error));
                Assert.Empty(Out(status, 0));
            }
            finally
            {
                // Removing the installed copy restores the no-licence state the other tests
                // expect.
                File.Delete(installed);
                File.Delete(source);
            }
        }
    }
}
