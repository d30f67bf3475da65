using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

namespace Bellarix.Licensing {
    /// <summary>
    /// Represents a license handler for a particular product.
    /// </summary>
    ///
    /// <remarks>
    /// This class is NOT THREAD-SAFE!
    /// </remarks>
    public class LicenseHandler {
        /// <summary>
        /// Product ID for which the class is a license handler.
        /// </summary>
        private Guid _productID;

        /// <summary>
        /// The license that is currently loaded.
        /// </summary>
        private LicenseData _currentLicense = null;

        /// <summary>
        /// Registered owner of the product.
        /// </summary>
        string _registeredToName;

        /// <summary>
        /// EntryPoint holds the exact decorated export name. The PGLicMan.dll names use PA pointer
        /// forms and the PGLicMan64.dll names use PEA, so each import keeps its own string. The
        /// bool return is marshalled as a 4-byte Win32 BOOL by default.
        /// </summary>
        [DllImport("PGLicMan.dll", CharSet = CharSet.Ansi,
            EntryPoint = "?VerifySoftwareKey@@YAHU_GUID@@PAD@Z")]
        private static extern bool TestSoftwareKey(Guid productID,
            string passedKey);
        
        /// <summary>
        /// Returns the stored license size in bytes. LoadLicense treats a value above bufferSize as
        /// a request for a bigger buffer, and 0 or less as no license.
        /// </summary>
        [DllImport("PGLicMan.dll", CharSet = CharSet.Ansi,
            EntryPoint = "?LoadLicense@@YAHU_GUID@@PAEK@Z")]
        private static extern int LoadLicenseStream(Guid productID,
            byte[] buffer,
            [MarshalAs(UnmanagedType.U4)] int bufferSize);

        /// <summary>
        /// Returns nothing, so a failed write is never reported to SaveLicense.
        /// </summary>
        [DllImport("PGLicMan.dll", CharSet = CharSet.Ansi,
            EntryPoint = "?SaveLicense@@YAHU_GUID@@PAEK@Z")]
        private static extern void SaveLicenseStream(Guid productID,
            byte[] buffer,
            [MarshalAs(UnmanagedType.U4)] int bytesCount);
        
        [DllImport("PGLicMan64.dll", CharSet = CharSet.Ansi,
            EntryPoint = "?VerifySoftwareKey@@YAHU_GUID@@PEAD@Z")]
        private static extern bool TestSoftwareKey64(Guid productID,
            string passedKey);
        
        [DllImport("PGLicMan64.dll", CharSet = CharSet.Ansi,
            EntryPoint = "?LoadLicense@@YAHU_GUID@@PEAEK@Z")]
        private static extern int LoadLicenseStream64(Guid productID,
            byte[] buffer,
            [MarshalAs(UnmanagedType.U4)] int bufferSize);

        [DllImport("PGLicMan64.dll", CharSet = CharSet.Ansi,
            EntryPoint = "?SaveLicense@@YAHU_GUID@@PEAEK@Z")]
        private static extern void SaveLicenseStream64(Guid productID,
            byte[] buffer,
            [MarshalAs(UnmanagedType.U4)] int bytesCount);

        [DllImport("PGLicMan.dll", CharSet = CharSet.Ansi,
            EntryPoint = "?DeleteCurrentLicense@@YAXU_GUID@@@Z")]
        private static extern void DeleteCurrentLicense(Guid productID);

        [DllImport("PGLicMan.dll", CharSet = CharSet.Ansi,
            EntryPoint = "?GetInstallationTime@@YAHU_GUID@@PAU_SYSTEMTIME@@@Z")]
        private static extern bool GetInstallationTime(Guid productID,
            ref SYSTEMTIME systemTime);

        [DllImport("PGLicMan64.dll", CharSet = CharSet.Ansi,
            EntryPoint = "?DeleteCurrentLicense@@YAXU_GUID@@@Z")]
        private static extern void DeleteCurrentLicense64(Guid productID);

        [DllImport("PGLicMan64.dll", CharSet = CharSet.Ansi,
            EntryPoint = "?GetInstallationTime@@YAHU_GUID@@PEAU_SYSTEMTIME@@@Z")]
        private static extern bool GetInstallationTime64(Guid productID,
            ref SYSTEMTIME systemTime);

        /// <summary>
        /// Initializes a new instance of the LicenseHandler class.
        /// </summary>
        ///
        /// <param name="productID">Product ID for which to initialize the
        /// license handler.</param>
        public LicenseHandler(Guid productID) {
            _productID = productID;
        }
        
        /// <summary>
        /// Gets the ID of the product for which this license handler is
        /// registered.
        /// </summary>
        public Guid ProductID {
            get { return _productID; }
        }

        /// <summary>
        /// Checks the provided activation code against the supplied product
        /// ID.
        /// </summary>
        ///
        /// <param name="activationCode">Product activation code.</param>
        ///
        /// <returns>Returns true if the provided activation code was valid;
        /// false otherwise.</returns>
        public bool VerifyActivationCode(string activationCode) {
            // A DllImport library is loaded on the first call to one of its externs, so only the
            // DLL this branch picks must be present.
            if (Is64BitOs)
                return TestSoftwareKey64(_productID, activationCode);
            else
                return TestSoftwareKey(ProductID, activationCode);
        }

        /// <summary>
        /// Gets a value indicating whether the software is running under 64
        /// bit Windows OS.
        /// </summary>
        private bool Is64BitOs {
            get {
                // ProgramFiles(x86) is set on 64-bit Windows. When it is absent or empty, as on
                // other systems, the PGLicMan.dll imports are used.
                return !string.IsNullOrEmpty(Environment.GetEnvironmentVariable(
                    "ProgramFiles(x86)"));
            }
        }

        /// <summary>
        /// Activates the product using the activation code, and sets up the
        /// registered information on who the product is registered to. 
        /// </summary>
        /// 
        /// <param name="activationCode">Software activation code.</param>
        /// <param name="registeredTo">To whom the product is registered.</param>
        /// 
        /// <returns>Returns true if the product has been successfully activated;
        /// false otherwise.</returns>
        public bool Activate(string registeredTo, string activationCode) {
            // Verification comes first, so a refused code leaves both the stored license and the
            // cache untouched.
            if (!VerifyActivationCode(activationCode))
                return false;
            
            LicenseData newLicense = new LicenseData() {
                RegisteredTo = registeredTo, SoftwareKey = activationCode };
            SaveLicense(newLicense);
            return true;
        }

        /// <summary>
        /// Saves the software license on disk.
        /// </summary>
        /// 
        /// <param name="licenseToSave">Software license to save.</param> 
        private void SaveLicense(LicenseData licenseToSave) {
            MemoryStream msLicenseData = new MemoryStream();
            // Encoding.Unicode makes the writer emit a UTF-16 byte order mark. The StreamReader in
            // LoadLicense detects the encoding from that mark, so the two must stay paired.
            StreamWriter swLicenseData = new StreamWriter(msLicenseData,
                Encoding.Unicode);

            // The key goes on the first line and the name is everything after it. A name may span
            // lines, but a key containing a line break would be split on load.
            swLicenseData.WriteLine(licenseToSave.SoftwareKey);
            swLicenseData.Write(licenseToSave.RegisteredTo);
            swLicenseData.Flush();

            string licenseData = Convert.ToBase64String(msLicenseData.ToArray());
            
            byte[] tmpBuffer = new byte[licenseData.Length];
            // Each stored byte is the complement of an ASCII Base64 character. 'A' (0x41) is
            // stored as 0xBE, and LoadLicense complements it back to 0x41.
            for (int i = 0; i < tmpBuffer.Length; i++)
                tmpBuffer[i] = (byte)(~licenseData[i] & 0xFF);

            // save the license byte stream
            if (Is64BitOs)
                SaveLicenseStream64(ProductID, tmpBuffer,
                    tmpBuffer.Length);
            else
                SaveLicenseStream(ProductID, tmpBuffer,
                    tmpBuffer.Length);
            
            // The saved license becomes the cache directly and is not verified or read back while
            // it stays cached.
            _currentLicense = licenseToSave;
        }

        /// <summary>
        /// Gets the license that is currently loaded.
        /// </summary>
        /// 
        /// <remarks>
        /// If the license has not been loaded, the current license is loaded
        /// from the file, if it exists.
        /// </remarks>
        internal LicenseData CurrentLicense {
            get {
                // A null result is not cached, so while no license exists every access loads
                // again.
                if (_currentLicense == null)
                    _currentLicense = LoadLicense();
                return _currentLicense;
            }
        }
        
        /// <summary>
        /// Loads the current software license.
        /// </summary>
        /// 
        /// <returns>Returns the loaded license if the license existed;
        /// otherwise, returns a null.</returns> 
        private LicenseData LoadLicense() {
            // If the stored license is larger than the buffer, the native call returns its full
            // size and the loop doubles the buffer and retries. For example, a 10000-byte license
            // grows the buffer from 4096 to 8192 to 16384.
            byte[] licenseBuffer = new byte[4096];
            int licenseSize = 0;

            // first load the stream using the product ID supplied in the class
            // constructor
            if (Is64BitOs)
                while ((licenseSize = LoadLicenseStream64(ProductID,
                    licenseBuffer, licenseBuffer.Length)) > licenseBuffer.Length)
                    licenseBuffer = new byte[licenseBuffer.Length * 2];
            else
                while ((licenseSize = LoadLicenseStream(ProductID,
                    licenseBuffer, licenseBuffer.Length)) > licenseBuffer.Length)
                    licenseBuffer = new byte[licenseBuffer.Length * 2];

            // check if the stream was designated at all
            if (licenseSize > 0) {
                // Only the first licenseSize bytes hold data, so the rest of the buffer is
                // ignored.
                byte[] tmpBuffer = new byte[licenseSize];

                // de-scramble the license data
                for (int i = 0; i < licenseSize; i++)
                    tmpBuffer[i] = (byte)(~licenseBuffer[i] & 0xFF);

                // decode the license from Base64
                StreamReader sr = new StreamReader(new MemoryStream(tmpBuffer));
                // Convert.FromBase64String throws FormatException on malformed data, and the
                // exception passes out through CurrentLicense.
                tmpBuffer = Convert.FromBase64String(sr.ReadToEnd());

                // finally read out the license
                sr = new StreamReader(new MemoryStream(tmpBuffer));
                // ReadLine gives null when the data is empty. registeredTo is everything after the
                // first line break, or empty if there is none.
                string softwareKey = sr.ReadLine();
                string registeredTo = sr.ReadToEnd();

                // the stored key must still pass verification
                if (softwareKey == null || !VerifyActivationCode(softwareKey)) {
                    sr.Dispose();
                    return null;
                }

                LicenseData newLicense = new LicenseData() {
                    RegisteredTo = registeredTo, SoftwareKey = softwareKey
                };

                sr.Dispose();

                return newLicense;
            }

            return null;
        }

        /// <summary>
        /// Deletes the current license.
        /// </summary>
        public void DeleteCurrentLicense() {
            // This call binds to the extern overload that takes a Guid, not to this method. The
            // cache is cleared afterwards so the next access reloads.
            DeleteCurrentLicense(ProductID);
            // clear the cached license
            _currentLicense = null;
        }

        /// <summary>
        /// Gets the name with which this copy of the software is registered.
        /// </summary>
        public string RegisteredToName {
            get {
                // CurrentLicense is read twice here, so when no license exists this loads twice.
                if (CurrentLicense != null)
                    return CurrentLicense.RegisteredTo;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the product number under which this copy of the software is
        /// registered.
        /// </summary>
        public string ProductNumber {
            get {
                if (CurrentLicense != null)
                    return CurrentLicense.ProductNumber;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the product it activated or not.
        /// </summary>
        public bool IsActivated {
            get {
                return (CurrentLicense != null);
            }
        }

        /// <summary>
        /// Represents the Win32 API SYSTEMTIME structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SYSTEMTIME {
            /// <summary>
            /// Field order and the 16-bit widths follow Win32 SYSTEMTIME. Sequential layout lets
            /// the native call fill the struct in place, so the fields must not be reordered.
            /// </summary>
            public short wYear;
            public short wMonth;
            public short wDayOfWeek;
            public short wDay;
            public short wHour;
            public short wMinute;
            public short wSecond;
            public short wMilliseconds;
        }

        /// <summary>
        /// Gets the date and time when the product was installed.
        /// </summary>
        /// <returns>The installation time, or the current time if it could
        /// not be retrieved.</returns>
        public DateTime GetInstallationTime() {
            SYSTEMTIME sysTime = new SYSTEMTIME();
            // A failed native call returns DateTime.Now, which looks the same as an installation
            // made right now.
            if (Is64BitOs && !GetInstallationTime64(ProductID, ref sysTime))
                return DateTime.Now;

            if (!Is64BitOs && !GetInstallationTime(ProductID, ref sysTime))
                return DateTime.Now;

            // wDayOfWeek is unused. The DateTime constructor throws ArgumentOutOfRangeException
            // for out-of-range native fields, such as a zero month.
            return new DateTime(sysTime.wYear, sysTime.wMonth,
                sysTime.wDay, sysTime.wHour, sysTime.wMinute,
                sysTime.wSecond, sysTime.wMilliseconds);
        }
    }
}
