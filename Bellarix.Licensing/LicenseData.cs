namespace Bellarix.Licensing {
    /// <summary>
    /// Represents the contents of the software license.
    /// </summary>
    ///
    /// <remarks>
    /// This class is NOT THREAD-SAFE!
    /// </remarks>
    internal class LicenseData {
        /// <summary>
        /// To whom the software is registered.
        /// </summary>
        private string _registeredTo;

        /// <summary>
        /// The key (activation code) with which the software should be
        /// activated.
        /// </summary>
        private string _softwareKey;

        /// <summary>
        /// Initializes a new instance of the LicenseData class.
        /// </summary>
        protected internal LicenseData() { }

        /// <summary>
        /// Gets or sets to whom the software is registered.
        /// </summary>
        public string RegisteredTo {
            get { return _registeredTo; }
            set { _registeredTo =value; }
        }

        /// <summary>
        /// Gets or sets the key with which the software should be activated.
        /// </summary>
        public string SoftwareKey {
            get { return _softwareKey; }
            set { _softwareKey = value; }
        }

        /// <summary>
        /// Gets the product number corresponding to the software key.
        /// </summary>
        public string ProductNumber {
            get {
                string result = string.Empty;

                // Needs SoftwareKey of at least 22 characters, since the last read is index 21; a
                // shorter or null key throws. Only the first four characters of each six-character
                // group are used.
                for (int i = 0; i < 4; i++) {
                    uint quad1 = SoftwareKey[i * 6];
                    uint quad2 = SoftwareKey[i * 6 + 1];
                    uint quad3 = SoftwareKey[i * 6 + 2];
                    uint quad4 = SoftwareKey[i * 6 + 3];

                    // Each character is a 16-bit code unit, so values above 0xFF overlap the
                    // neighbouring byte when ORed.
                    quad1 <<= 24;
                    quad2 <<= 16;
                    quad3 <<= 8;

                    uint decValue = quad1 | quad2 | quad3 | quad4;

                    result += string.IsNullOrEmpty(result) ? string.Empty : "-";
                    // Lowercase hex without padding, e.g. "ABCD" gives 0x41424344, written
                    // "41424344".
                    result += decValue.ToString("x");
                }
                return result;
            }
        }
    }
}
