/*
 * Builds a machine identifier from WMI data and stores it in the local-machine registry. The
 * constructor does the work in a fixed order. It reads the OS version into the static ver, then
 * the computer-system-product UUID, then the serial number of physical drive 0, using a WMI class
 * chosen by that version. It hashes the trimmed UUID and serial with SHA-1 into lowercase hex.
 * CheckDeviceId then records errors or warnings, and the hash goes to the registry only when
 * errMsg is still empty.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace DeviceIDCommon
{
    public class DeviceId
    {
        #region variables
        private ManagementScope scope;
        /// <summary>
        /// This is static, so every instance shares it and each constructor call overwrites it.
        /// GetDriveInfo reads it, so it must be set before the drive lookup.
        /// </summary>
        private static float ver;
        private string id = "";
        private string drive = "";
        private string deviceIdRaw = "";
        private string deviceIdHashed = "";
        #endregion

        #region properties
        internal string Ver { get { return ver.ToString(); } }
        internal string Id { get { return id; } }
        internal string Drive { get { return drive; } }
        internal string DeviceIdRaw { get { return deviceIdRaw; } }
        public string DeviceIdHashed { get { return deviceIdHashed; } }
        public bool IsRegSet { get; set; }

        private List<string> errMsg = new List<string>();
        public List<string> ErrMsg { get { return errMsg; } }
        private List<string> tracelog = new List<string>();
        internal List<string> Tracelog { get { return tracelog; } }
        private List<string> warnMsg = new List<string>();
        public List<string> WarnMsg { get { return warnMsg; } }
        #endregion

        public DeviceId()
        {
            scope = new ManagementScope(@"root\CIMV2");

            ///////////////////////////
            // get os version info
            //
            // SELECT * FROM Win32_OperatingSystem
            SelectQuery selectQuery = new SelectQuery("Win32_OperatingSystem");

            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, selectQuery))
            using (ManagementObjectCollection items = searcher.Get())
            foreach (ManagementObject item in items)
            {
                // Keeps the first three characters of the version string, so "6.1.7601" becomes
                // 6.1 and "10.0.19041" becomes "10.", which parses as 10. If the query returns
                // several objects, the last one wins.
                ver = float.Parse(item["Version"].ToString().Substring(0,3), CultureInfo.InvariantCulture);

            }
            ///////////////////////////


            ///////////////////////////
            // get computer system product uuid
            id = GetUUID();
            tracelog.Add(string.Format("UUID [{0}]", id));
            ///////////////////////////

            ///////////////////////////
            // get hard drive serial number
            drive = GetDriveInfo();
            tracelog.Add(string.Format("SerialNumber [{0}]", drive));
            ///////////////////////////

            ///////////////////////////
            // hash concatenated serial numbers
            deviceIdRaw = id.Trim() + drive.Trim();
            SHA1 sha1 = new SHA1CryptoServiceProvider();
            // SHA-1 yields 20 bytes, which the loop below turns into 40 lowercase hex characters,
            // two per byte.
            byte[] sha1data = sha1.ComputeHash(Encoding.UTF8.GetBytes(deviceIdRaw));
            var sBuilder = new StringBuilder();
            foreach (var _byte in sha1data)
            {
                // hex format
                sBuilder.Append(_byte.ToString("x2"));
            }
            deviceIdHashed = sBuilder.ToString();
            tracelog.Add(string.Format("DeviceId (hashed) [{0}]", deviceIdHashed));
            ///////////////////////////

            // check device id
            CheckDeviceId();

            ///////////////////////////////////////
            // add value to hklm registry
            if (errMsg.Count == 0)
                IsRegSet = WriteToReg();
        }

        /// <summary>
        /// Errors block the registry write. A missing UUID or drive serial only produces a warning,
        /// since the hash can still be computed from the other value.
        /// </summary>
        private void CheckDeviceId()
        {
            string shasum = deviceIdHashed;

            if (shasum.Length > 40)
            {
                tracelog.Add(string.Format("DeviceId length too high [{0}]", shasum.Length));
                errMsg.Add(string.Format("Long device id [{0}]", shasum.Length));
            }

            if (shasum == "")
            {
                tracelog.Add("DeviceId is empty");
                errMsg.Add("DeviceId is empty");
            }
            else if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(drive))
            {
                tracelog.Add(string.Format("Problem generating valid DeviceId.  id({0}) & drive({1})", string.IsNullOrEmpty(id), string.IsNullOrEmpty(drive)));
                warnMsg.Add(string.Format("Warning: One item missing.  id({0}) & drive({1})", string.IsNullOrEmpty(id), string.IsNullOrEmpty(drive)));
            }
        }

        /// <summary>
        /// Returns true only when the value was set. Access-denied and other exceptions are logged
        /// to tracelog and return false without touching errMsg, so callers see that failure only
        /// through IsRegSet.
        /// </summary>
        private bool WriteToReg()
        {
            // write to windows registry
            string strVal = deviceIdHashed;
            if (!string.IsNullOrEmpty(strVal))
                try
                {
                    // Open the HKLM SOFTWARE key with permission to modify it.
                    RegistryKey SOFTWARE_ = Registry.LocalMachine.OpenSubKey("SOFTWARE", true);
                    // Open or create the subkey "Selnerel" below the HKLM SOFTWARE key..
                    using (RegistryKey Selnerel_ = SOFTWARE_.CreateSubKey("Selnerel"))
                    {
                        tracelog.Add("Writing to registry.");
                        // Stores the first 40 characters, which is the whole hex SHA-1 string.
                        Selnerel_.SetValue("EfileDeviceID", strVal.Substring(0, 40), RegistryValueKind.String);
                    }
                    SOFTWARE_.Close();
                    return true;
                }
                catch (UnauthorizedAccessException e)
                {
                    tracelog.Add(string.Format("An error occurred. Details: {0}", e.Message));
                    return false;
                }
                catch (Exception ex)
                {
                    tracelog.Add(string.Format("A general exception occurred. Details: {0}", ex.Message));
                    return false;
                }
            else
            {
                tracelog.Add("Did not create registry value.");
                errMsg.Add("There was a problem generating a valid DeviceId.");
                return false;
            }
        }

        /// <summary>
        /// Returns the UUID of the first Win32_ComputerSystemProduct instance, or an empty string
        /// when WMI returns none.
        /// </summary>
        private string GetUUID()
        {
            // SELECT UUID FROM Win32_ComputerSystemProduct
            string uuid = "";
            SelectQuery selectQuery = new SelectQuery("Win32_ComputerSystemProduct");
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, selectQuery))
            using (ManagementObjectCollection items = searcher.Get())
            {
                ManagementObject computerInfo = items.OfType<ManagementObject>().FirstOrDefault();
                // Convert.ToString turns a null UUID into an empty string instead of throwing.
                if (computerInfo != null) uuid = Convert.ToString(computerInfo["UUID"]);
            }
            return uuid;
        }

        /// <summary>
        /// Looks only at PHYSICALDRIVE0, and returns an empty string when that disk isn't found or
        /// has no serial.
        /// </summary>
        private string GetDriveInfo()
        {
            // for xp and older: Win32_PhysicalMedia, otherwise Win32_DiskDrive
            string serial = "";
            SelectQuery selectQuery;
            // Windows XP reports version 5.1, so XP and older query Win32_PhysicalMedia by Tag
            // while newer systems query Win32_DiskDrive by DeviceID. Backslashes are doubled
            // because WQL string literals escape them.
            if (ver <= 5.1)
                selectQuery = new SelectQuery(@"Win32_PhysicalMedia", @"Tag='\\\\.\\PHYSICALDRIVE0'");
            else
                selectQuery = new SelectQuery(@"Win32_DiskDrive", @"DeviceID='\\\\.\\PHYSICALDRIVE0'");
            using (ManagementObjectSearcher hardDiskSearcher = new ManagementObjectSearcher(scope, selectQuery))
            using (ManagementObjectCollection hardDisks = hardDiskSearcher.Get())
            {
                ManagementObject hardDiskInfo = hardDisks.OfType<ManagementObject>().FirstOrDefault();
                if (hardDiskInfo != null) serial = Convert.ToString(hardDiskInfo["SerialNumber"]);
            }
            return serial;
        }
    }
}
