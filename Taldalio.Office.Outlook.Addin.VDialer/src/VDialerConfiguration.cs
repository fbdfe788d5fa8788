namespace Taldalio.Office.Outlook.Addin.VDialer
{
    using System;
    using System.Text;
    using Microsoft.Win32;
    using Taldalio.Services.Vonage;
    using System.Text.RegularExpressions;
    using Taldalio.Office.Outlook.Addin.VDialer.Interop;

    /// <summary>
    /// Configuration class that stores configuration properties for the VDialer.
    /// The configuration is created as a thread safe singleton. When the
    /// instance is created, it loads by itself the required settings from the
    /// registry and caches them locally.
    /// When settings are changed, the Save method must be explicitly called
    /// so that the in-memory values can be persisted to the registry.
    /// </summary>
    class VDialerConfiguration
    {
        /// <summary>
        /// Guards only the creation of the shared instance; the settings themselves are read and
        /// written without locking.
        /// </summary>
        private static object _lock = new object();
        static VDialerConfiguration _instance;
        /// <summary>
        /// Built once from a resource pattern and tested against one character at a time in Format,
        /// so it should match a single allowed character.
        /// </summary>
        private static Regex _expr = new Regex(Properties.Resources.CONTACT_NUMBER_ALLOWED_CHARS, RegexOptions.Compiled);

        #region "Singleton pattern"

        /// <summary>
        /// Instantiate the object as thread safe singleton
        /// </summary>
        public static VDialerConfiguration Instance
        {
            get
            {
                // Taking the lock before the null test keeps two threads from each constructing
                // the instance and loading the registry twice.
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = new VDialerConfiguration();
                    }
                }
                return _instance;
            }
        }

        #endregion

        /// <summary>
        /// Private so the only instance comes from Instance; loading here means every reader sees
        /// registry values already applied.
        /// </summary>
        private VDialerConfiguration()
        {
            Load();
        }

        #region "Members"

        private string _countryCode = string.Empty;
        private string _internationalPrefix = string.Empty;
        private string _longDistancePrefix = string.Empty;
        private string _ownNumber = string.Empty;
        private string _displayNumber = string.Empty;
        private string _userName = string.Empty;
        private string _password = string.Empty;
        private bool _showDialog = true;
        private bool _showDialogWait = true;
        private bool _showDialogAutoClose = true;
        private bool _ignoreExtension = true;
        private bool _createJournal = false;
        private bool _useContactCenter = false;
        private VDialerJournalOptions _journalOptions = null;

        #endregion

        #region "Properties"

        /// <summary>
        /// Supply a country code to determine if to use long distance or international dialing.
        /// </summary>
        public string CountryCode
        {
            get { return _countryCode; }
            set
            {
                _countryCode = value;
            }
        }

        /// <summary>
        /// Supply an international prefix if the number to call is located outside of the country.
        /// </summary>
        public string InternationalPrefix
        {
            get { return _internationalPrefix; }
            set
            {
                _internationalPrefix = value;
            }
        }

        /// <summary>
        /// Supply a long distance prefix if the number to call is located within the country but
        /// not within the local area.
        /// </summary>
        public string LongDistancePrefix
        {
            get { return _longDistancePrefix; }
            set
            {
                _longDistancePrefix = value;
            }
        }

        /// <summary>
        /// The formatted own number, derived from DisplayNumber.
        /// </summary>
        public string OwnNumber
        {
            get { return _ownNumber; }
        }

        /// <summary>
        /// Any phone number inputed here will be formatted into the OwnNumber property.
        /// </summary>
        public string DisplayNumber
        {
            get { return _displayNumber; }
            set
            {
                _displayNumber = value;
                // OwnNumber is only ever written here, so it always stays the filtered form of the
                // last DisplayNumber set. For example "+1 (555) 010-0000" keeps only the
                // characters the allowed-characters pattern matches.
                _ownNumber = Format(_displayNumber);
            }
        }

        /// <summary>
        /// API UserName
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
            }
        }

        /// <summary>
        /// API Password
        /// </summary>
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
            }
        }

        /// <summary>
        /// When dialing a number, automatically show a dialer dialog.
        /// </summary>
        public bool ShowDialDialog
        {
            get { return _showDialog; }
            set
            {
                _showDialog = value;
            }
        }

        /// <summary>
        /// Shows if the Dialog should pause and wait for user before dialing.
        /// </summary>
        public bool ShowDialDialogWait
        {
            get { return _showDialogWait; }
            set { _showDialogWait = value; }
        }

        /// <summary>
        /// Shows if the Dialog should auto close when the call has completed.
        /// Disabling this will require the user to manually close the Dialog.
        /// </summary>
        public bool ShowDialDialogAutoClose
        {
            get { return _showDialogAutoClose; }
            set { _showDialogAutoClose = value; }
        }

        /// <summary>
        /// Enabling this will ignore any digits after and including the first
        /// character not part of the numeric pool. This includes extensions but
        /// might also include other numbers.
        /// </summary>
        public bool IgnoreExtension
        {
            get { return _ignoreExtension; }
            set
            {
                _ignoreExtension = value;
            }
        }

        public bool CreateJournal
        {
            get { return _createJournal; }
            set
            {
                _createJournal = value;
            }
        }

        public bool UseContactCenter
        {
            get { return _useContactCenter; }
            set
            {
                _useContactCenter = value;
                if (_useContactCenter)
                {
                    // The setter also switches the shared Click2Call service, which is why Load
                    // assigns through the property rather than the field.
                    Click2Call.VonageService = Click2Call.Service.ContactCenter;
                }
                else
                {
                    Click2Call.VonageService = Click2Call.Service.Click2Call;
                }
            }
        }

        public VDialerJournalOptions JournalOptions
        {
            get
            {
                if (_journalOptions == null)
                {
                    _journalOptions = new VDialerJournalOptions();
                }
                return _journalOptions;
            }
        }

        public bool ConfigurationValid
        {
            get
            {
                // Usable only when the user name, the password and the filtered own number are all
                // non-empty. A display number with no allowed characters leaves OwnNumber empty
                // and fails this check.
                return !(string.IsNullOrEmpty(_userName) || string.IsNullOrEmpty(_password) || string.IsNullOrEmpty(_ownNumber));
            }
        }

        #endregion

        /// <summary>
        /// Save configuration to registry
        /// </summary>
        public void Save()
        {
            // Credentials go to the Windows credential store, never to the registry. The registry
            // values hold only dialing and dialog settings.
            CredentialsInterop.StoreCredentials(Properties.Resources.CREDENTIALS_KEY, _userName, _password);
            using (RegistryKey dataKey = GetOrCreateKey(Properties.Resources.REG_KEY))
            {
                // Saves the unfiltered DisplayNumber so the user's own formatting comes back on
                // load. OwnNumber is derived again from it.
                SetRegistryStringValue(dataKey, Properties.Resources.REG_KEY_OWN_NUMBER, DisplayNumber);
                SetRegistryStringValue(dataKey, Properties.Resources.REG_KEY_COUNTRY_CODE, _countryCode);
                SetRegistryStringValue(dataKey, Properties.Resources.REG_KEY_LONG_DIST_PREFIX, _longDistancePrefix);
                SetRegistryStringValue(dataKey, Properties.Resources.REG_KEY_INTERNATIONAL_PREFIX, _internationalPrefix);
                // This setting is stored as "Show"/"Hide", while the other flags use "Yes"/"No".
                // The read in Load must use the same pair.
                SetRegistryBoolValue(dataKey, Properties.Resources.REG_KEY_SHOW_DIALOG, _showDialog, "Show", "Hide");
                SetRegistryBoolValue(dataKey, Properties.Resources.REG_KEY_SHOW_DIALOG_WAIT, _showDialogWait);
                SetRegistryBoolValue(dataKey, Properties.Resources.REG_KEY_SHOW_DIALOG_AUTO_CLOSE, _showDialogAutoClose);
                SetRegistryBoolValue(dataKey, Properties.Resources.REG_KEY_IGNORE_EXTENSION, _ignoreExtension);
                SetRegistryBoolValue(dataKey, Properties.Resources.REG_KEY_CREATE_JOURNAL, _createJournal);
                SetRegistryBoolValue(dataKey, Properties.Resources.REG_KEY_USE_CONTACT_CENTER, _useContactCenter);
                dataKey.Close();
            }
        }

        /// <summary>
        /// Load configuration from registry - also load and convert credentials
        /// to secure storage and delete registry values.
        /// </summary>
        private void Load()
        {
            try
            {
                // Load credentials from secured storage vault
                CredentialsInterop.ReadCredentials(Properties.Resources.CREDENTIALS_KEY, out _userName, out _password);
            }
            catch (Exception)
            {
                // ignore errors
            }

            using (RegistryKey dataKey = Registry.CurrentUser.OpenSubKey(Properties.Resources.REG_KEY))
            {
                // The old plain registry login is consulted only when the credential store gave
                // neither a user name nor a password.
                if (dataKey != null && string.IsNullOrEmpty(_userName) && string.IsNullOrEmpty(_password))
                {
                    _userName = (string)dataKey.GetValue(Properties.Resources.REG_KEY_USERNAME, string.Empty);
                    _password = (string)dataKey.GetValue(Properties.Resources.REG_KEY_PASSWORD, string.Empty);
                    if (!(string.IsNullOrEmpty(_userName) || string.IsNullOrEmpty(_password)))
                    {
                        // Migration happens only when both values are present. Once they are
                        // stored in the vault, the registry copies are removed, so later loads
                        // take the vault path.
                        CredentialsInterop.StoreCredentials(Properties.Resources.CREDENTIALS_KEY, _userName, _password);
                        using (RegistryKey modifyKey = GetOrCreateKey(Properties.Resources.REG_KEY))
                        {
                            modifyKey.DeleteValue(Properties.Resources.REG_KEY_USERNAME);
                            modifyKey.DeleteValue(Properties.Resources.REG_KEY_PASSWORD);
                            modifyKey.Close();
                        }
                    }
                }
                // Assigned through the property so OwnNumber is derived as well. When dataKey is
                // null, each read falls back to the default embedded in the resource name.
                DisplayNumber = GetRegistryStringValue(dataKey, Properties.Resources.REG_KEY_OWN_NUMBER);
                _countryCode = GetRegistryStringValue(dataKey, Properties.Resources.REG_KEY_COUNTRY_CODE);
                _longDistancePrefix = GetRegistryStringValue(dataKey, Properties.Resources.REG_KEY_LONG_DIST_PREFIX);
                _internationalPrefix = GetRegistryStringValue(dataKey, Properties.Resources.REG_KEY_INTERNATIONAL_PREFIX);
                _ignoreExtension = GetRegistryBoolValue(dataKey, Properties.Resources.REG_KEY_IGNORE_EXTENSION);
                _showDialog = GetRegistryBoolValue(dataKey, Properties.Resources.REG_KEY_SHOW_DIALOG, "Show", "Hide");
                _showDialogWait = GetRegistryBoolValue(dataKey, Properties.Resources.REG_KEY_SHOW_DIALOG_WAIT);
                _showDialogAutoClose = GetRegistryBoolValue(dataKey, Properties.Resources.REG_KEY_SHOW_DIALOG_AUTO_CLOSE);
                _createJournal = GetRegistryBoolValue(dataKey, Properties.Resources.REG_KEY_CREATE_JOURNAL);
                // Assigned through the property so the Click2Call service selection follows the
                // stored setting.
                UseContactCenter = GetRegistryBoolValue(dataKey, Properties.Resources.REG_KEY_USE_CONTACT_CENTER);
                if (dataKey != null)
                {
                    dataKey.Close();
                }
            }
        }

        /// <summary>
        /// Only keeps the characters matched by the allowed characters expression.
        /// </summary>
        private string Format(string number)
        {
            number.Trim();
            char[] numbers = number.ToCharArray();
            StringBuilder builder = new StringBuilder();
            for (int i = 0, n = numbers.Length; i < n; i++)
            {
                // Each character is tested alone, so anything the pattern does not accept, such as
                // spaces or brackets, is dropped rather than ending the number.
                if (_expr.IsMatch(numbers[i].ToString()))
                {
                    builder.Append(numbers[i]);
                }
            }
            return builder.ToString().Trim();
        }

        #region "Helper methods"

        /// <summary>
        /// Helper method to open or create registry key
        /// </summary>
        /// <param name="name">sub key name</param>
        /// <returns>new key</returns>
        internal static RegistryKey GetOrCreateKey(string name)
        {
            // Opened writable because callers set or delete values on the returned key.
            // CreateSubKey covers the first run, when no key exists yet.
            RegistryKey result = Registry.CurrentUser.OpenSubKey(name, true);
            if (result == null)
            {
                result = Registry.CurrentUser.CreateSubKey(name);
            }
            return result;
        }

        /// <summary>
        /// Helper method to get a value
        /// </summary>
        /// <param name="key">key to read</param>
        /// <param name="prop">value name</param>
        /// <returns>current value</returns>
        internal static string GetRegistryStringValue(RegistryKey key, string prop)
        {
            // A missing key or a missing value both give the default part of prop. Either way the
            // caller gets the same fallback as on a fresh install.
            return key == null
                ? GetRegistryDefaultValue(prop) : (string)key.GetValue(GetRegistryKeyName(prop), GetRegistryDefaultValue(prop));
        }

        /// <summary>
        /// Read a yes/no value from the registry
        /// </summary>
        /// <param name="key">key to read</param>
        /// <param name="prop">value name</param>
        /// <param name="trueValue">what to map to true</param>
        /// <param name="falseValue">what to map to false</param>
        /// <returns>bool representation</returns>
        internal static bool GetRegistryBoolValue(RegistryKey key, string prop, string trueValue, string falseValue)
        {
            string data = GetRegistryStringValue(key, prop);
            // A missing or empty value reads as false, unless the resource name carries a default
            // after the separator.
            if (string.IsNullOrEmpty(data))
            {
                return false;
            }
            // Any text other than trueValue, including falseValue or something unrecognized, maps
            // to false. The comparison ignores case.
            return data.Equals(trueValue, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Read a yes/no value from the registry
        /// </summary>
        /// <param name="key">key to read</param>
        /// <param name="prop">value name</param>
        /// <returns>bool representation</returns>
        internal static bool GetRegistryBoolValue(RegistryKey key, string prop)
        {
            return GetRegistryBoolValue(key, prop, "Yes", "No");
        }

        /// <summary>
        /// Store a string in the registry
        /// </summary>
        /// <param name="key">key to write</param>
        /// <param name="prop">value name</param>
        /// <param name="value">value data to write</param>
        internal static void SetRegistryStringValue(RegistryKey key, string prop, string value)
        {
            key.SetValue(GetRegistryKeyName(prop), value, RegistryValueKind.String);
        }

        /// <summary>
        /// Convert a bool to a string and store it in the registry
        /// </summary>
        /// <param name="key">key to write</param>
        /// <param name="prop">value name</param>
        /// <param name="value">value data to write</param>
        /// <param name="trueValue">what should be written when true</param>
        /// <param name="falseValue">what should be written when false</param>
        internal static void SetRegistryBoolValue(RegistryKey key, string prop, bool value, string trueValue, string falseValue)
        {
            string valueData = value ? trueValue : falseValue;
            SetRegistryStringValue(key, prop, valueData);
        }

        /// <summary>
        /// Convert a bool to a string and store it in the registry using Yes and No
        /// </summary>
        /// <param name="key">key to write</param>
        /// <param name="prop">value name</param>
        /// <param name="value">value data to write</param>
        internal static void SetRegistryBoolValue(RegistryKey key, string prop, bool value)
        {
            SetRegistryBoolValue(key, prop, value, "Yes", "No");
        }

        /// <summary>
        /// Retrieve the registry key part of a property
        /// </summary>
        /// <param name="value">Property|Default Value</param>
        /// <returns>Key if key exists, otherwise directly passed value</returns>
        internal static string GetRegistryKeyName(string value)
        {
            // Resource names may take the form "Name|Default", e.g. "CountryCode|1" gives the
            // value name "CountryCode". Only the first separator counts.
            if (value.Contains("|"))
            {
                return value.Substring(0, value.IndexOf('|'));
            }
            return value;
        }

        /// <summary>
        /// Retrieve the registry default value part of a property
        /// </summary>
        /// <param name="value">Property|Default Value</param>
        /// <returns>Default value if such exists, otherwise string.Empty value</returns>
        internal static string GetRegistryDefaultValue(string value)
        {
            if (value.Contains("|"))
            {
                // "CountryCode|1" yields "1", and "A|b|c" yields "b|c". Without a separator the
                // default is an empty string.
                return value.Substring(value.IndexOf('|') + 1);
            }
            return string.Empty;
        }

        #endregion
    }
}
