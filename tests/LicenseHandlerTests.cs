/*
 * Tests LicenseHandler, giving each test a fresh product ID and HOME so stored licenses stay
 * apart. Reflection reaches private SaveLicense, to store a license past Activate's check, and
 * LoadLicenseStream, to count the bytes stored.
 */
using System;
using System.IO;
using System.Reflection;
using Bellarix.Licensing;
using Xunit;

public class LicenseHandlerTests
{
    private readonly Guid productId = Guid.NewGuid();

    public LicenseHandlerTests()
    {
        // xUnit makes a new instance for each test, so HOME is set before any handler of that test
        // exists.
        Environment.SetEnvironmentVariable("HOME", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName);
    }

    // Stores a license as LicenseHandler.SaveLicense does.
    private static void Save(LicenseHandler handler, string registeredTo, string softwareKey)
    {
        typeof(LicenseHandler).GetMethod("SaveLicense", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(handler, new object[] { new LicenseData { RegisteredTo = registeredTo, SoftwareKey = softwareKey } });
    }

    // The byte count of the license stored for the product.
    private static int StoredBytes(Guid productId)
    {
        // A result of 0 is read as no license stored.
        return (int)typeof(LicenseHandler).GetMethod("LoadLicenseStream", BindingFlags.NonPublic | BindingFlags.Static)
            .Invoke(null, new object[] { productId, new byte[4096], 4096 });
    }

    [Fact]
    public void ActivateRefusesKeyAndStoresNothing()
    {
        LicenseHandler handler = new LicenseHandler(productId);

        // A key in single-dash groups fails both checks, and the failed Activate stores nothing.
        Assert.False(handler.VerifyActivationCode("ABCD-EFGH-IJKL-MNOP"));
        Assert.False(handler.Activate("Jane Doe", "ABCD-EFGH-IJKL-MNOP"));
        Assert.False(handler.IsActivated);
        Assert.Equal(0, StoredBytes(productId));
    }

    [Fact]
    public void StoredLicenseUnderRefusedKeyIsNotAccepted()
    {
        // One handler stores the key and a new one reads it: bytes exist, yet it reports no
        // activation and empty strings, not null, for the name and number.
        Save(new LicenseHandler(productId), "Jane Doe", "ABCD--EFGH--IJKL--MNOP");
        LicenseHandler handler = new LicenseHandler(productId);

        Assert.NotEqual(0, StoredBytes(productId));
        Assert.False(handler.IsActivated);
        Assert.Equal("", handler.RegisteredToName);
        Assert.Equal("", handler.ProductNumber);
    }

    [Fact]
    public void DeleteCurrentLicenseRemovesStoredLicense()
    {
        LicenseHandler handler = new LicenseHandler(productId);
        Save(handler, "Jane Doe", "ABCD--EFGH--IJKL--MNOP");
        // The handler that saved reports activated, unlike the new handler in the test above.
        Assert.True(handler.IsActivated);

        handler.DeleteCurrentLicense();

        Assert.False(handler.IsActivated);
        Assert.Equal(0, StoredBytes(productId));
    }

    [Fact]
    public void InstallationTimeIsRecordedOnce()
    {
        DateTime installed = new LicenseHandler(productId).GetInstallationTime();

        Assert.InRange(DateTime.Now - installed, TimeSpan.Zero, TimeSpan.FromMinutes(1));
        // The first call records the time, and a later handler reads the same value back.
        Assert.Equal(installed, new LicenseHandler(productId).GetInstallationTime());
    }

    [Fact]
    public void ProductNumberReadsFourCharactersOfEachKeyGroupAsHex()
    {
        LicenseData license = new LicenseData { SoftwareKey = "ABCD--EFGH--IJKL--MNOP" };

        // Each group's four characters become their codes as two lowercase hex digits: "ABCD"
        // gives 41 42 43 44, so "41424344", and the groups join with one dash.
        Assert.Equal("41424344-45464748-494a4b4c-4d4e4f50", license.ProductNumber);
    }
}
