/*
 * Checks twenty times that the decryptor returns exactly the licence text that the plug-in's
 * encryptor was given.
 */
using GERTYE;
using SYRONIX.Utils;
using Xunit;

public class GERTYELicenseTests
{
    [Fact]
    public void DecryptsWhatThePlugInEncrypts()
    {
        const string licence = "{\"SYRONIXVer\":\"2023.23.1\",\"HolderName\":\"Test Holder\",\"Package\":[1,2]}";
        for (int i = 0; i < 20; i++) // a fresh random salt each time
            Assert.Equal(licence, GERTYELicense.SYRONIXDecrypt(SYRONIXLicense.SYRONIXEncrypt(licence)));
    }
}
