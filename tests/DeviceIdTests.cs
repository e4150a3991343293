/*
 * Checks the hash that DeviceId builds in its constructor. Make writes the given instances to a
 * temporary file and names it in WMI_REPOSITORY only while the constructor runs. Sha1 recomputes
 * the expected value from the UUID followed by the chosen serial, or from whichever of the two is
 * present.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using DeviceIDCommon;
using Microsoft.Win32;
using Xunit;

// DeviceId reads WMI through the stand-in in stubs/System.Management, from the file WMI_REPOSITORY names.
public class DeviceIdTests
{
    private static DeviceId Make(params string[] sInstances)
    {
        string sFile = Path.GetTempFileName();
        File.WriteAllLines(sFile, sInstances);
        Environment.SetEnvironmentVariable("WMI_REPOSITORY", sFile);
        try
        {
            return new DeviceId();
        }
        finally
        {
            // This runs in finally, so a constructor that throws still leaves no variable pointing
            // at a deleted file for the next test.
            Environment.SetEnvironmentVariable("WMI_REPOSITORY", null);
            File.Delete(sFile);
        }
    }

    private static string Sha1(string s)
    {
        // The result is lowercase hex without dashes, 40 characters for the 20-byte SHA-1 digest
        // of the UTF-8 bytes.
        return BitConverter.ToString(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(s))).Replace("-", "").ToLowerInvariant();
    }

    [Fact]
    public void HashOfUuidAndDiskIsWrittenToTheRegistry()
    {
        DeviceId id = Make("Win32_OperatingSystem;Version=10.0.19041",
            "Win32_ComputerSystemProduct;UUID=4C4C4544-0042-3510-8052-B4C04F4A4E31",
            @"Win32_DiskDrive;DeviceID=\\.\PHYSICALDRIVE1;SerialNumber=OTHER",
            @"Win32_DiskDrive;DeviceID=\\.\PHYSICALDRIVE0;SerialNumber= WD-WCC4N1234567",
            @"Win32_PhysicalMedia;Tag=\\.\PHYSICALDRIVE0;SerialNumber=MEDIA");

        // On version 10 the serial comes from the Win32_DiskDrive whose DeviceID is
        // PHYSICALDRIVE0, not from the first disk listed, and its leading space is dropped. The
        // PhysicalMedia serial is not used.
        Assert.Equal(Sha1("4C4C4544-0042-3510-8052-B4C04F4A4E31WD-WCC4N1234567"), id.DeviceIdHashed);
        Assert.Empty(id.ErrMsg);
        Assert.Empty(id.WarnMsg);
        Assert.True(id.IsRegSet);
        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Selnerel"))
            Assert.Equal(id.DeviceIdHashed, key.GetValue("EfileDeviceID"));
    }

    [Fact]
    public void WindowsXPReadsThePhysicalMediaByTag()
    {
        DeviceId id = Make("Win32_OperatingSystem;Version=5.1.2600",
            "Win32_ComputerSystemProduct;UUID=U1",
            @"Win32_DiskDrive;DeviceID=\\.\PHYSICALDRIVE0;SerialNumber=DISK",
            @"Win32_PhysicalMedia;Tag=\\.\PHYSICALDRIVE1;SerialNumber=OTHER",
            @"Win32_PhysicalMedia;Tag=\\.\PHYSICALDRIVE0;SerialNumber=MEDIA");

        // On 5.1 the serial comes from the Win32_PhysicalMedia tagged PHYSICALDRIVE0 (MEDIA), not
        // from the disk drive (DISK).
        Assert.Equal(Sha1("U1MEDIA"), id.DeviceIdHashed);
    }

    [Fact]
    public void AMissingItemWarnsAndDoesNotThrow()
    {
        DeviceId noDisk = Make("Win32_OperatingSystem;Version=6.1.7601", "Win32_ComputerSystemProduct;UUID=U1");
        Assert.Equal(Sha1("U1"), noDisk.DeviceIdHashed);
        // Each flag is True when that item is missing. Without a disk only the UUID is hashed;
        // without a UUID property only the serial is hashed.
        Assert.Equal(new[] { "Warning: One item missing.  id(False) & drive(True)" }, noDisk.WarnMsg);
        Assert.Empty(noDisk.ErrMsg);

        DeviceId noUuid = Make("Win32_OperatingSystem;Version=6.1.7601", "Win32_ComputerSystemProduct;Name=PC",
            @"Win32_DiskDrive;DeviceID=\\.\PHYSICALDRIVE0;SerialNumber=DISK");
        Assert.Equal(Sha1("DISK"), noUuid.DeviceIdHashed);
        Assert.Equal(new[] { "Warning: One item missing.  id(True) & drive(False)" }, noUuid.WarnMsg);
    }
}
