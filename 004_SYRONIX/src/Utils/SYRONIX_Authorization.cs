/*
 * Checks and reports a product license bound to one machine. SYRONIXLicenseData_Json holds a
 * license's fields; licenseRead returns a license file's raw text, and SYRONIXDecrypt turns a
 * token made by SYRONIXEncrypt back into text, both sharing one passphrase and a salt prefix.
 * licenseAvailability must run before licenseCompose, since it fills the availability, remaining
 * time and failure flags that licenseCompose reports; licenseInfoJustShow works from the license
 * fields alone and checks no machine. SYRONIXVersion supplies the running version, whose integer
 * form licenseCompose compares with the license's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

using System.Text.Encodings.Web; // to use .json with multi language
using System.Text.Json;

using System.Globalization;

using System.Security.Cryptography;
using System.Management;

using Grasshopper.Kernel.Types;

[assembly: InternalsVisibleTo("002_GERTYE")]

namespace SYRONIX.Utils
{
    #region SYRONIX License data_structure
    public class SYRONIXLicenseData_Json
    {
        public string SYRONIXVer { get; set; }
        public int SYRONIXVerAsInt { get; set; }
        /// <summary>
        /// Start instant as text; it must parse under the invariant culture or DateTime.Parse
        /// throws.
        /// </summary>
        public string LicenseBeginningUTC { get; set; }
        /// <summary>
        /// Length in days, added to the start; ignored when Type is Trial, which always gets 90
        /// days.
        /// </summary>
        public int LicensePeriod { get; set; }
        /// <summary>
        /// 0 means MACAddress and 1 means USBID, by LicenseBelongingType's member order.
        /// </summary>
        public int LicensebelongingType { get; set; }
        public string MACAddressOrUSBID { get; set; }
        public int Authority { get; set; }
        public int Type { get; set; }
        /// <summary>
        /// Positions in LicensePackage; the display loops read its Length, so a null array makes
        /// them throw.
        /// </summary>
        public int[] Package { get; set; }
        public string HolderName { get; set; }
        public string HolderCompany { get; set; }
        public string HolderEmail { get; set; }

    }
    #endregion

    public class SYRONIXLicense
    {
        #region Enum
        /// <summary>
        /// Members of these enums are matched to stored integers by position, so reordering or
        /// inserting any member changes what existing licenses mean.
        /// </summary>
        public enum LicenseAuthority
        {
            BAT, BATMember, User
        }

        public enum LicenseBelongingType
        {
            MACAddress, USBID,
        }

        public enum LicenseAvailability
        {
            Available, Expired
        }

        public enum LicenseType
        {
            Basic, Education, Trial,
        }

        public enum LicensePackage
        {
            None, Plastic, WAAM, WAAMAnalysis, DigitalTwin
        }

        #endregion Enum


        #region construcotr
        public SYRONIXLicense()
        {

        }
        #endregion

        #region field
        /// <summary>
        /// Written by licenseAvailability; reading it earlier yields Available, the enum's first
        /// member and default.
        /// </summary>
        public LicenseAvailability licAvailability;
        /// <summary>
        /// Time from now to expiry, negative once expired; its ToString gives d.hh:mm:ss.fffffff,
        /// so the " days" suffix follows that full text.
        /// </summary>
        public TimeSpan leftDaysofLicense;
        #endregion

        #region property
        // License Avalliability,
        private bool licnseAvailableByDateFlag = true;
        /// <summary>
        /// Each flag starts true and licenseAvailability sets only those for the chosen binding
        /// type, so licenseCompose lists just the checks that ran and failed; the begin-date flag
        /// is only ever set to false.
        /// </summary>
        private bool licnseAvailableByMACFlag = true;
        private bool licnseAvailableByUSBID = true;
        private bool licAvailableByBeginDate = true;

        #endregion


        #region License crucial bridge_ Encrypt/Decrypt

        /// <summary>
        /// Passphrase from which SYRONIXEncrypt and SYRONIXDecrypt derive key and IV; changing it
        /// makes every earlier token undecryptable.
        /// </summary>
        private static string enKey_License = "LICENSE_KEY_PLACEHOLDER";

        /// <summary>
        /// The licence key, for the licence decrypt of 002_GERTYE.
        /// </summary>
        internal static string Password => enKey_License;

        /// <summary>
        /// syronix License_R
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string licenseRead(GH_String fileDir)
        {
            string license;

            // A missing file throws a plain Exception; an existing file is returned whole, with no
            // decryption or parsing.
            if (File.Exists(fileDir.Value)) // "fileDir" = Filename with Directory
            {
                using (StreamReader sr = new StreamReader(fileDir.Value))
                {
                    license = sr.ReadToEnd();
                }
            }
            else
            {
                throw new Exception("License was not detected");
            }

            return license;
        }

        public void licenseDBInfoShow()
        {
        }

        /// <summary>
        /// Display lines taken straight from the license fields; remaining time is recomputed here
        /// and no machine check runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> licenseInfoJustShow(SYRONIXLicenseData_Json syronixLicData_Json)
        {
            List<string> licenseList = new List<string>();

            // AdjustToUniversal turns a start time carrying an offset into UTC so it lines up with
            // UtcNow below.
            DateTime licenseRegisteDate = DateTime.Parse(syronixLicData_Json.LicenseBeginningUTC, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal);

            DateTime todayUTC = System.DateTime.UtcNow;

            DateTime expirationDate;

            // Same rule as licenseAvailability: Trial gets 90 days, others LicensePeriod, e.g. a
            // 365-day period with 300 days elapsed leaves about 65 days.
            if (syronixLicData_Json.Type == (int)LicenseType.Trial) expirationDate = licenseRegisteDate.AddDays(90);
            else expirationDate = licenseRegisteDate.AddDays(syronixLicData_Json.LicensePeriod);

            TimeSpan leftDays = expirationDate.Subtract(todayUTC);

            licenseList.Add("Holder's name: " + syronixLicData_Json.HolderName);
            licenseList.Add("Holder's company name: " + syronixLicData_Json.HolderCompany);
            licenseList.Add("Holder's email: " + syronixLicData_Json.HolderEmail);

            licenseList.Add("SYRONIX Version: " + syronixLicData_Json.SYRONIXVer);

            licenseList.Add("Register date: " + syronixLicData_Json.LicenseBeginningUTC + ", License left days: " + leftDays.ToString() + " days");


            licenseList.Add("License type = " + "'" + ((LicenseBelongingType)syronixLicData_Json.LicensebelongingType).ToString() + "', ID = " + syronixLicData_Json.MACAddressOrUSBID);
            licenseList.Add("License holder: " + ((LicenseAuthority)syronixLicData_Json.Authority).ToString());
            licenseList.Add("License type: " + ((LicenseType)syronixLicData_Json.Type).ToString());
            string packageStr = "Available packages: ";
            for (int i = 0; i < syronixLicData_Json.Package.Length; i++) packageStr = packageStr + ((LicensePackage)syronixLicData_Json.Package[i]).ToString() + ", ";
            licenseList.Add(packageStr);

            return licenseList;

        }

        /// <summary>
        /// Builds display lines from the state licenseAvailability set plus the license fields; the
        /// Available branch shows details, the Expired branch only the reasons.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> licenseCompose(SYRONIXLicenseData_Json syronixLicData_Json)
        {
            // license general information
            List<string> licenseList = new List<string>();

            if (licAvailability == LicenseAvailability.Available)
            {
                licenseList.Add("License availability: " + licAvailability.ToString());
                licenseList.Add("");
                licenseList.Add("SYRONIX Version: " + SYRONIXVersion.SYRONIXVersionNumbering() + ", License for: "
                    + syronixLicData_Json.SYRONIXVer);
                // A version mismatch only adds a warning line; it does not change availability.
                if (SYRONIXVersion.SYRONIXVersionNumberingAsInt() != syronixLicData_Json.SYRONIXVerAsInt)
                    licenseList.Add("'The version is different! Even though the license is still working, an upgraded license can avoid unexpected trouble.'");
                licenseList.Add("");
                licenseList.Add("License left days: " + leftDaysofLicense.ToString() + " days");
                licenseList.Add("License holder: " + ((LicenseAuthority)syronixLicData_Json.Authority).ToString());
                licenseList.Add("License type: " + ((LicenseType)syronixLicData_Json.Type).ToString());
                string NameTemp = "Available packages: ";
                for (int i = 0; i < syronixLicData_Json.Package.Length; i++) NameTemp = NameTemp + ((LicensePackage)syronixLicData_Json.Package[i]).ToString() + ", ";
                licenseList.Add(NameTemp);

                licenseList.Add("Holder's name: " + syronixLicData_Json.HolderName);
                licenseList.Add("Holder's company name: " + syronixLicData_Json.HolderCompany);
                licenseList.Add("Holder's email: " + syronixLicData_Json.HolderEmail);
            }
            else if (licAvailability == LicenseAvailability.Expired)
            {
                licenseList.Add("License availability: " + licAvailability.ToString());
                licenseList.Add("");
                // Only failed checks are listed; flags for the other binding type stay true and
                // print nothing.
                if (licnseAvailableByDateFlag == false) licenseList.Add("License expired");
                if (licnseAvailableByMACFlag == false) licenseList.Add("Wrong MAC address");
                if (licnseAvailableByUSBID == false) licenseList.Add("Wrong USBID. ");
                if (licAvailableByBeginDate == false) licenseList.Add("License issue date could change license usage. Please contact : " + "info@vendor.example");
            }
            return licenseList;
        }

        public void licenseWrite()
        {

        }

        public void licenseCheck(SYRONIXLicenseData_Json syronixLicData_Json)
        {
        }

        /// <summary>
        /// Sets leftDaysofLicense, the failure flags and licAvailability; the MACAddress and USBID
        /// binding types each get their own check below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void licenseAvailability(SYRONIXLicenseData_Json syronixLicData_Json)
        {            
            DateTime dateAndTimeBegining = DateTime.Parse(syronixLicData_Json.LicenseBeginningUTC, CultureInfo.InvariantCulture);
            DateTime dateAndTimeToday = DateTime.Now.ToUniversalTime();
            DateTime dateAndTimeExpired;

            if (syronixLicData_Json.Type == (int)LicenseType.Trial) dateAndTimeExpired = dateAndTimeBegining.AddDays(90);
            else dateAndTimeExpired = dateAndTimeBegining.AddDays(syronixLicData_Json.LicensePeriod);

            leftDaysofLicense = dateAndTimeExpired.Subtract(dateAndTimeToday);

            // Both spans are measured from the start, so comparing them compares period with
            // elapsed time: a 30-day period with 30 days elapsed counts as expired because the
            // test is <=.
            TimeSpan diffLicenseExpired = dateAndTimeExpired.Subtract(dateAndTimeBegining);
            TimeSpan diffToday = dateAndTimeToday.Subtract(dateAndTimeBegining);


            // A start later than now fails the license whatever the other checks say.
            if (dateAndTimeToday < dateAndTimeBegining) licAvailableByBeginDate = false;

            LicenseBelongingType tempLicensebelongingType = (LicenseBelongingType)syronixLicData_Json.LicensebelongingType;

            if (tempLicensebelongingType == LicenseBelongingType.MACAddress)
            {
                // MAC address check to use
                NetworkInterfaceType _type = 0;
                string MACAddressInThisPC = string.Empty;

                // Any failure while enumerating interfaces is swallowed, leaving the address empty
                // for the comparison below.
                try
                {
                    // Takes the first Ethernet-type interface in enumeration order;
                    // PhysicalAddress.ToString gives hex digits without separators, which must
                    // equal the stored ID exactly, case included.
                    foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        _type = item.NetworkInterfaceType;

                        if (_type == NetworkInterfaceType.Ethernet || _type == NetworkInterfaceType.GigabitEthernet || _type == NetworkInterfaceType.FastEthernetFx)
                        {
                            MACAddressInThisPC = item.GetPhysicalAddress().ToString();
                            break;
                        }
                    }
                }
                catch { }

                if (diffLicenseExpired <= diffToday) licnseAvailableByDateFlag = false;
                else licnseAvailableByDateFlag = true;

                // Available needs the date, MAC and begin-date checks all to pass; any single
                // failure marks the license Expired.
                if (MACAddressInThisPC != syronixLicData_Json.MACAddressOrUSBID) licnseAvailableByMACFlag = false;
                else licnseAvailableByMACFlag = true;

                // logic
                if (licnseAvailableByDateFlag == false || licnseAvailableByMACFlag == false || licAvailableByBeginDate == false) licAvailability = LicenseAvailability.Expired;
                else if (licnseAvailableByDateFlag == true && licnseAvailableByMACFlag == true) licAvailability = LicenseAvailability.Available;
                else licAvailability = LicenseAvailability.Expired;
            }

            if (tempLicensebelongingType == LicenseBelongingType.USBID)
            {
                // USB ID check to use
                List<string> USBIDList = new List<string>();
                // WMI query; a DeviceID looks like USB\VID_0000&PID_0000\INSTANCE, and the third
                // backslash-separated segment is kept as the USB ID, while null IDs or ones with
                // fewer segments are skipped.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * From Win32_USBHub");
                foreach (ManagementObject wmi_HD in searcher.Get())
                {
                    PropertyData Pd = wmi_HD.Properties["DeviceID"];
                    if (Pd.Value == null) continue;
                    string[] split = Pd.Value.ToString().Split('\\');
                    if (split.Length < 3) continue;
                    string usbID = split[2];

                    USBIDList.Add(usbID);
                }

                // The flag ends true if any listed ID equals the license ID, since a match breaks
                // out right after setting it; no hubs, or no match, leaves it false.
                if (USBIDList.Count > 0)
                {
                    for (int i = 0; i < USBIDList.Count; i++)
                    {
                        if (USBIDList[i] == syronixLicData_Json.MACAddressOrUSBID)
                        {
                            licnseAvailableByUSBID = true;
                            break;
                        }
                        else licnseAvailableByUSBID = false;
                    }
                }
                else
                {
                    licnseAvailableByUSBID = false;
                }


                if (diffLicenseExpired <= diffToday) licnseAvailableByDateFlag = false;
                else licnseAvailableByDateFlag = true;

                // logic

                if (licnseAvailableByDateFlag == false || licnseAvailableByUSBID == false || licAvailableByBeginDate == false) licAvailability = LicenseAvailability.Expired;
                else if (licnseAvailableByDateFlag == true && licnseAvailableByUSBID == true) licAvailability = LicenseAvailability.Available;
                else licAvailability = LicenseAvailability.Expired;
            }
        }

        /// <summary>
        /// Generate license with expiration date
        /// </summary>
        /// <param name="InputText"> Key for Encription.+ Expiraton date can be added </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SYRONIXEncrypt(string InputText)
        {
            // Rijndael defaults here to a 128-bit block in CBC mode with PKCS7 padding; key and IV
            // come from the passphrase and a fresh random salt.
            RijndaelManaged RijndaelCipher = new RijndaelManaged();

            // UTF-16 input: 10 characters become 20 bytes, padded to 32 bytes of ciphertext, which
            // Base64 writes as 44 characters.
            byte[] InputBytes = Encoding.Unicode.GetBytes(InputText);

            var rngCryptoProviderSalt = new RNGCryptoServiceProvider();

            var saltSize = new byte[4];
            rngCryptoProviderSalt.GetBytes(saltSize);

            var salt4Bytes = BitConverter.ToUInt32(saltSize, 0);

            // Eight random bytes form the salt; they pass through a double and back to bytes, and
            // the returned bytes are the ones used and stored.
            var _saltSize = new byte[8];
            rngCryptoProviderSalt.GetBytes(_saltSize);

            var saltDouble = BitConverter.ToDouble(_saltSize, 0);
            var _saltSizeByteArray = ConvertDoubleToByteArray(saltDouble);

            // PasswordDeriveBytes yields 32 bytes for the key, then the next 16 for the IV;
            // SYRONIXDecrypt must request them in the same order.
            PasswordDeriveBytes SecretKey = new PasswordDeriveBytes(enKey_License,
            _saltSizeByteArray);

            ICryptoTransform Encryptor = RijndaelCipher.CreateEncryptor(SecretKey.GetBytes(32),

            SecretKey.GetBytes(16));

            MemoryStream memoryStream = new MemoryStream();

            CryptoStream cryptoStream = new CryptoStream(memoryStream, Encryptor,

            CryptoStreamMode.Write);
            cryptoStream.Write(InputBytes, 0, InputBytes.Length); //Crypt
            cryptoStream.FlushFinalBlock(); // save


            byte[] CipherBytes = memoryStream.ToArray();

            memoryStream.Close();
            cryptoStream.Close();

            string EncryptedData = Convert.ToBase64String(CipherBytes);

            var saltInString = Convert.ToBase64String(_saltSizeByteArray);


            string finalPW = EncryptedData;

            // Eight salt bytes always make 12 Base64 characters ending in one '=', placed in
            // front; with the 44 above the token is 56 characters.
            return finalPW.Insert(0, saltInString);
        }

         public static byte[] ConvertDoubleToByteArray(double d)
        {
            return BitConverter.GetBytes(d);
        }

        /// <summary>
        /// SYRONIX_decryption of given toke
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SYRONIXDecrypt(string InputText)
        {
            RijndaelManaged RijndaelCipher = new RijndaelManaged();

            // Splits the token: characters from 12 on are the ciphertext, and the first 11 plus a
            // restored '=' rebuild the 12-character salt; tokens shorter than 12 characters throw.
            byte[] EncryptedData = Convert.FromBase64String(InputText.Substring(12));
            byte[] saltByteArray = Convert.FromBase64String(InputText.Substring(0, 11) + "=");

            // Same passphrase, salt and request order as SYRONIXEncrypt, so key and IV match.
            PasswordDeriveBytes SecretKey = new PasswordDeriveBytes(enKey_License, saltByteArray);

            ICryptoTransform Decryptor = RijndaelCipher.CreateDecryptor(SecretKey.GetBytes(32),

            SecretKey.GetBytes(16));

            MemoryStream memoryStream = new MemoryStream(EncryptedData); //Binary data to decrypt

            CryptoStream cryptoStream = new CryptoStream(memoryStream, Decryptor, CryptoStreamMode.Read);

            // Plaintext is never longer than the ciphertext, so this buffer fits it.
            byte[] DecryptedData = new byte[EncryptedData.Length];

            int DecryptedCount = cryptoStream.Read(DecryptedData, 0, DecryptedData.Length);
            memoryStream.Close();
            cryptoStream.Close();


            string DecryptedText = Encoding.Unicode.GetString(DecryptedData, 0, DecryptedCount);

            return DecryptedText;
        }
        #endregion License crucial bridge_ Encrypt/Decrypt
    }

    /// <summary>
    /// Version of the running build, as text and as an integer compared with a license's
    /// SYRONIXVerAsInt.
    /// </summary>
    public static class SYRONIXVersion
    {
        public const string CurrentVersionforYak = "23.24.1.13";
        public static string SYRONIXVersionNumbering()
        {
            return _GerytVersion;
        }
        public static int SYRONIXVersionNumberingAsInt()
        {
            return _SyronixVersionAsInt;
        }

        /// <summary>
        /// Static initializers run in text order, so these must stay above the two version fields
        /// that read them; moved below, those fields would read default values.
        /// </summary>
        private static DateTime _published = new DateTime(2023, 6, 5);
        private static Calendar calendar = new CultureInfo("en-US").Calendar;
        private static int _week = calendar.GetWeekOfYear(_published, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
        private static int _major = 1;

        private static string _GerytVersion = "" + _published.Year + "." + _week + "." + _major;
        /// <summary>
        /// Year times 10000 plus week times 100 plus major, e.g. week 23 and major 1 add 2301 to
        /// the year times 10000, and the string form is year.23.1.
        /// </summary>
        private static int _SyronixVersionAsInt = _published.Year * 10000 + _week * 100 + _major;
    }

}
