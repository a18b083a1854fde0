/*
 * Serves read-only application settings through one shared, synchronized Settings instance. Every
 * property reads its value from the ApplicationSettingsBase indexer by a string key and casts the
 * returned object to its declared type. Every property carries ApplicationScopedSetting and has
 * only a getter. As a result, values come from the application configuration when present and
 * otherwise from the DefaultSettingValue attribute, and none of them can be changed or saved at
 * runtime. Callers reach the values through Default, so all readers see the same instance.
 */
namespace RallaLix.Model.Properties {
    
    
    /// <summary>
    /// The GeneratedCode attribute marks this class as produced by the settings designer, so hand
    /// edits here can be overwritten when the designer regenerates it; new keys belong in the
    /// settings definition instead.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Built once by the static field initializer. ApplicationSettingsBase.Synchronized wraps
        /// the new instance so that access to its values is thread-safe. The cast back to Settings
        /// is needed because Synchronized returns the base type.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        /// <summary>
        /// Returns the same synchronized instance on every call. The class still has an implicit
        /// public constructor, but an instance made with new Settings() would not be the
        /// synchronized one.
        /// </summary>
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// DebuggerNonUserCode lets the debugger step over this getter, as on every property below.
        /// The DefaultSettingValue text is the value returned when the application configuration
        /// has no entry for this key; the two literal pieces are joined with + into one message
        /// string.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("This application needs to run under an administrative account, would you l" +
            "ike to restart the application as Administrator?")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string DefErrorUserAccountMSG {
            get {
                // The key string must match the property name exactly; a misspelled key still
                // compiles but makes the settings base throw SettingsPropertyNotFoundException on
                // the first read.
                return ((string)(this["DefErrorUserAccountMSG"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CRYPT_PASSWORD_PLACEHOLDER")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string CryptPswd {
            get {
                // Returns whatever text the configuration holds for this key, or the attribute
                // default; the getter does no transformation of the value.
                return ((string)(this["CryptPswd"]));
            }
        }
        
        /// <summary>
        /// The doubled backslash in the literal stands for a single backslash, so the default
        /// begins with Global followed by one backslash. If the value is used to name a Windows
        /// kernel object such as a mutex, that prefix puts the name in the namespace shared by all
        /// sessions.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Global\\{A7D83671-C754-41a1-99FB-671A10B0C1B6}")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AppID {
            get {
                return ((string)(this["AppID"]));
            }
        }
        
        /// <summary>
        /// PublicLeafName, InternalLeafName and DefaultConfigName all default to the same text;
        /// they are separate keys, so overriding one in configuration leaves the other two at the
        /// default.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Leaf")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string PublicLeafName {
            get {
                return ((string)(this["PublicLeafName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Leaf")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string InternalLeafName {
            get {
                return ((string)(this["InternalLeafName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Leaf")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string DefaultConfigName {
            get {
                return ((string)(this["DefaultConfigName"]));
            }
        }
        
        /// <summary>
        /// PublicServiceName and InternalServiceName are independent keys with different defaults;
        /// the public default contains a space while the internal one is a single word.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ZalnoRix Service")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string PublicServiceName {
            get {
                return ((string)(this["PublicServiceName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Service")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string InternalServiceName {
            get {
                return ((string)(this["InternalServiceName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Service on basis Leaf")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string PublicServiceDescription {
            get {
                return ((string)(this["PublicServiceDescription"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ZalnoRix")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string LeafEnvironment {
            get {
                return ((string)(this["LeafEnvironment"]));
            }
        }
        
        /// <summary>
        /// DataDirName, LogDirName and DBName default to bare names with no directory separator, so
        /// turning them into full paths needs a base directory supplied from elsewhere.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("data")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string DataDirName {
            get {
                return ((string)(this["DataDirName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("logs")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string LogDirName {
            get {
                return ((string)(this["LogDirName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("hstorage.lfn")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string DBName {
            get {
                return ((string)(this["DBName"]));
            }
        }
        
        /// <summary>
        /// Default is display text containing spaces, not a command token like the settings that
        /// follow.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Restart Application")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string RESTART_MSG_BTN_NAME {
            get {
                return ((string)(this["RESTART_MSG_BTN_NAME"]));
            }
        }
        
        /// <summary>
        /// AutoLoginCmd, NoAutoLoginCmd and SilentModeCmd default to words with a leading slash, so
        /// a comparison against them must include the slash. SilentMode further down defaults to
        /// the same word as SilentModeCmd without the slash, and the two keys are configured
        /// independently.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("/autologin")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AutoLoginCmd {
            get {
                return ((string)(this["AutoLoginCmd"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("/nonautologin")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string NoAutoLoginCmd {
            get {
                return ((string)(this["NoAutoLoginCmd"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("/silentmode")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string SilentModeCmd {
            get {
                return ((string)(this["SilentModeCmd"]));
            }
        }
        
        /// <summary>
        /// ExitLeaf, StartLeaf, OpenURL, GetPeers and SilentMode default to lowercase words with no
        /// slash. Each is a separate key, and the getters accept any configured text, including a
        /// value equal to another key's.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("shutdownleaf")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ExitLeaf {
            get {
                return ((string)(this["ExitLeaf"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("startleaf")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string StartLeaf {
            get {
                return ((string)(this["StartLeaf"]));
            }
        }
        
        /// <summary>
        /// This string setting shares its name with the OpenURL method of ILeafBaseService but is
        /// an unrelated member of a different type.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("openurl")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string OpenURL {
            get {
                return ((string)(this["OpenURL"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("getpeers")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string GetPeers {
            get {
                return ((string)(this["GetPeers"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("silentmode")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string SilentMode {
            get {
                return ((string)(this["SilentMode"]));
            }
        }
        
        /// <summary>
        /// UserName and Password default to their own names in lowercase; like every string setting
        /// here, the getter returns the configured text exactly, with no trimming or case change.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("username")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string UserName {
            get {
                return ((string)(this["UserName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("password")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string Password {
            get {
                return ((string)(this["Password"]));
            }
        }
        
        /// <summary>
        /// The name records the default of 5000, but a configuration entry can change the value
        /// without renaming the key, so callers get the configured number, not necessarily the one
        /// in the name.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5000")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int THREAD_SLEEP_5000 {
            get {
                // The indexer returns object; the stored value already has the property's int
                // type, so the cast unboxes it, with the default text 5000 converted to the int
                // 5000 by the settings base.
                return ((int)(this["THREAD_SLEEP_5000"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4000")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int THREAD_SLEEP_4000 {
            get {
                return ((int)(this["THREAD_SLEEP_4000"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3000")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int THREAD_SLEEP_3000 {
            get {
                return ((int)(this["THREAD_SLEEP_3000"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2000")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int THREAD_SLEEP_2000 {
            get {
                return ((int)(this["THREAD_SLEEP_2000"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int THREAD_SLEEP_1000 {
            get {
                return ((int)(this["THREAD_SLEEP_1000"]));
            }
        }
        
        /// <summary>
        /// The sleep-named settings default to seven values: 10, 1000, 2000, 3000, 4000, 5000 and
        /// 10000; THREAD_SLEEP_10 is the only one far below 1000.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int THREAD_SLEEP_10 {
            get {
                return ((int)(this["THREAD_SLEEP_10"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10000")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int THREAD_SLEEP_10000 {
            get {
                return ((int)(this["THREAD_SLEEP_10000"]));
            }
        }
        
        /// <summary>
        /// Logged-in defaults run 0, 1, 2 for the _48, _32 and _16 keys, the reverse of the
        /// UNLOGGEDIN, WARNING and DISABLED groups, which use 2, 1, 0. Code that picks a value by
        /// the size suffix must read the matching key rather than assume one order for all groups.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int LOGGEDIN_ICON_48 {
            get {
                return ((int)(this["LOGGEDIN_ICON_48"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int LOGGEDIN_ICON_32 {
            get {
                return ((int)(this["LOGGEDIN_ICON_32"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int LOGGEDIN_ICON_16 {
            get {
                return ((int)(this["LOGGEDIN_ICON_16"]));
            }
        }
        
        /// <summary>
        /// UNLOGGEDIN, WARNING and DISABLED share identical defaults, so without overrides
        /// UNLOGGEDIN_ICON_48, WARNING_ICON_48 and DISABLED_ICON_48 all return 2, and likewise 1
        /// for _32 and 0 for _16.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int UNLOGGEDIN_ICON_48 {
            get {
                return ((int)(this["UNLOGGEDIN_ICON_48"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int UNLOGGEDIN_ICON_32 {
            get {
                return ((int)(this["UNLOGGEDIN_ICON_32"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int UNLOGGEDIN_ICON_16 {
            get {
                return ((int)(this["UNLOGGEDIN_ICON_16"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int WARNING_ICON_48 {
            get {
                return ((int)(this["WARNING_ICON_48"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int WARNING_ICON_32 {
            get {
                return ((int)(this["WARNING_ICON_32"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int WARNING_ICON_16 {
            get {
                return ((int)(this["WARNING_ICON_16"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int DISABLED_ICON_48 {
            get {
                return ((int)(this["DISABLED_ICON_48"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int DISABLED_ICON_32 {
            get {
                return ((int)(this["DISABLED_ICON_32"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int DISABLED_ICON_16 {
            get {
                return ((int)(this["DISABLED_ICON_16"]));
            }
        }
        
        /// <summary>
        /// Default is a file name with a .dll extension and no directory part; the getter returns
        /// it as text only, and locating or loading that file is left to the code that reads it.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("lnfwcfg.dll")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string FW_ASSEMBLY {
            get {
                return ((string)(this["FW_ASSEMBLY"]));
            }
        }
    }
}
