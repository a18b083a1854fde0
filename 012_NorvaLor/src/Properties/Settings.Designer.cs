namespace NorvaLor.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public Settings() {
            global::System.Configuration.LocalFileSettingsProvider provider = new global::System.Configuration.LocalFileSettingsProvider();
            provider.Initialize(typeof(global::System.Configuration.LocalFileSettingsProvider).Name, null);
            provider.ApplicationName = "Leaf.exe";
            this.Providers.Remove(typeof(global::System.Configuration.LocalFileSettingsProvider).Name);
            this.Providers.Add(provider);
        }
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www." +
            "w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n " +
            " <string>Name:Encryption</string>\r\n  <string>Value:1</string>\r\n  <string>Type:" +
            "0</string>\r\n</ArrayOfString>")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public global::System.Collections.Specialized.StringCollection P2P {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["P2P"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public bool ENABLE_CONSOLE {
            get {
                return ((bool)(this["ENABLE_CONSOLE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public uint LOG_LEVEL {
            get {
                return ((uint)(this["LOG_LEVEL"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Leaf Community Edition")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string APP_NAME {
            get {
                return ((string)(this["APP_NAME"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("100000")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public ulong DB_SIZE_RESTRICTION {
            get {
                return ((ulong)(this["DB_SIZE_RESTRICTION"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public bool EXPECT100CONTINUE {
            get {
                return ((bool)(this["EXPECT100CONTINUE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public uint SINITIALIZING_DELAY {
            get {
                return ((uint)(this["SINITIALIZING_DELAY"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("15")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public uint NOTIFYICON_INTERVAL {
            get {
                return ((uint)(this["NOTIFYICON_INTERVAL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://peernetwork.vendor.example/peernetwork/services/ConfigWebService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string CONFIG_SERVER {
            get {
                return ((string)(this["CONFIG_SERVER"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("My Leaf Folders")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MY_LEAF_FOLDERS {
            get {
                return ((string)(this["MY_LEAF_FOLDERS"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("options.config")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string P2P_OPTIONS_CONFIG {
            get {
                return ((string)(this["P2P_OPTIONS_CONFIG"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("ZalnoRix Service Shares")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string LNSERVICE_SHARES {
            get {
                return ((string)(this["LNSERVICE_SHARES"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("My VPN(s)")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string VPNs {
            get {
                return ((string)(this["VPNs"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("images\\\\accl16\\\\acclbar_0{0}.png")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string SMALL_ICONS {
            get {
                return ((string)(this["SMALL_ICONS"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("images\\\\accl24\\\\acclbar_0{0}.png")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string LARGE_ICONS {
            get {
                return ((string)(this["LARGE_ICONS"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("images\\\\accl32\\\\acclbar_0{0}.png")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string TITLE_ICONS {
            get {
                return ((string)(this["TITLE_ICONS"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Preparing to shutdown...")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MAINFORM_SHUTDOWN_NTFY {
            get {
                return ((string)(this["MAINFORM_SHUTDOWN_NTFY"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://support.vendor.example")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string LINK_SUPPORT_ZALNORIX {
            get {
                return ((string)(this["LINK_SUPPORT_ZALNORIX"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.vendor.example/support.html")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string LINK_ZALNORIX_SUPPORT {
            get {
                return ((string)(this["LINK_ZALNORIX_SUPPORT"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.vendor.example")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string LINK_MAIN_APP {
            get {
                return ((string)(this["LINK_MAIN_APP"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("http://downloads.vendor.example/version2.xml")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string LINK_VERSION_APP {
            get {
                return ((string)(this["LINK_VERSION_APP"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("http://downloads.vendor.example/{0}/LeafSetup.exe")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string LINK_UPDATE_ZALNORIX {
            get {
                return ((string)(this["LINK_UPDATE_ZALNORIX"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("http://downloads.vendor.example/{0}/LeafUpgrade.exe")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string LINK_UPGRADE_ZALNORIX {
            get {
                return ((string)(this["LINK_UPGRADE_ZALNORIX"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.vendor.example/index.jsp?pid=6")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string LINK_FORGOT_PASSWORD {
            get {
                return ((string)(this["LINK_FORGOT_PASSWORD"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.vendor.example/xbox-config.html")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string LINK_XBOX_CONFIG {
            get {
                return ((string)(this["LINK_XBOX_CONFIG"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.vendor.example/fileshare-config.html")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string LINK_FILESHARE_CONFIG {
            get {
                return ((string)(this["LINK_FILESHARE_CONFIG"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.vendor.example/vpnshare-config.html")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string LINK_VPN_CONFIG {
            get {
                return ((string)(this["LINK_VPN_CONFIG"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("http://support.vendor.example/")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string LINK_FORUMS {
            get {
                return ((string)(this["LINK_FORUMS"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.vendor.example/forwarding-config.html")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string LINK_PORT_FORWARDING {
            get {
                return ((string)(this["LINK_PORT_FORWARDING"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("support@vendor.example")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string LINK_EMAIL {
            get {
                return ((string)(this["LINK_EMAIL"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.vendor.example/nusoap/test_key.php")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string LINK_GET_LICENSING {
            get {
                return ((string)(this["LINK_GET_LICENSING"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("lnmessenger.dll")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string IM_PLUGIN {
            get {
                return ((string)(this["IM_PLUGIN"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Leaf Community Edition")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string DEFAULT_CAPTION {
            get {
                return ((string)(this["DEFAULT_CAPTION"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Connection error")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string CONNECTION_ERROR_CAPTION {
            get {
                return ((string)(this["CONNECTION_ERROR_CAPTION"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Message")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MESSAGE_CAPTION {
            get {
                return ((string)(this["MESSAGE_CAPTION"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Warning")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string WARNING_CAPTION {
            get {
                return ((string)(this["WARNING_CAPTION"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Invalid/Missing Data")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MSGBOX_CAPTION_VALIDATE {
            get {
                return ((string)(this["MSGBOX_CAPTION_VALIDATE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Log in Problemm")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string CAPTION_TB_ID_OR_PASSWORD {
            get {
                return ((string)(this["CAPTION_TB_ID_OR_PASSWORD"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Remote Desktop Settings")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string VNC_SETTINGS_FORM {
            get {
                return ((string)(this["VNC_SETTINGS_FORM"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Incorrect ID or Password")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string LOGINERROR_CAPTION {
            get {
                return ((string)(this["LOGINERROR_CAPTION"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("RDC Server Reconnecting")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string RDC_RECONN_CAPTION {
            get {
                return ((string)(this["RDC_RECONN_CAPTION"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Opening")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string OPENING_CAPTION {
            get {
                return ((string)(this["OPENING_CAPTION"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Connecting")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string CONNECTING_CAPTION {
            get {
                return ((string)(this["CONNECTING_CAPTION"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Registering")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string REGISTERING_CAPTION {
            get {
                return ((string)(this["REGISTERING_CAPTION"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Initializing")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string INITIALIZING_CAPTION {
            get {
                return ((string)(this["INITIALIZING_CAPTION"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Authentication")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AUTHENTICATION_CAPTION {
            get {
                return ((string)(this["AUTHENTICATION_CAPTION"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Your User ID or First/Last name may only contain letters, numbers, _ and . in it")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string REGISTRATION_DLG_USERNAME {
            get {
                return ((string)(this["REGISTRATION_DLG_USERNAME"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Your Password may only contain letters, numbers, _ and . in it \r\nand must be at" +
            " least 6 characters long")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string REGISTRATION_DLG_PASSWORD {
            get {
                return ((string)(this["REGISTRATION_DLG_PASSWORD"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Your e-mail address")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string REGISTRATION_DLG_EMAIL {
            get {
                return ((string)(this["REGISTRATION_DLG_EMAIL"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Please input correct format of User name or User ID or e-mail. \r\nYour User ID or" +
            " First/Last name may only contain letters, numbers, _ and . in it")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string USER_DLG_LOOKUP {
            get {
                return ((string)(this["USER_DLG_LOOKUP"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Unable to Load resources.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string UNABLE_LOAD_RESOURCES {
            get {
                return ((string)(this["UNABLE_LOAD_RESOURCES"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("(Please, Click here to fix it.)")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string SERVICE_MESSAGE_EXTENSION {
            get {
                return ((string)(this["SERVICE_MESSAGE_EXTENSION"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Could not initialize \'Leaf\', you can fix this issue if you run iexplorer as Admin" +
            "istrator.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string COULD_NOT_INITIALIZE_VISTA {
            get {
                return ((string)(this["COULD_NOT_INITIALIZE_VISTA"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Could not initialize \'Leaf\'.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string COULD_NOT_INITIALIZE {
            get {
                return ((string)(this["COULD_NOT_INITIALIZE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Opening...")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string OPENING {
            get {
                return ((string)(this["OPENING"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Could not connect to the specific url.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string COULD_NOT_CONNECT {
            get {
                return ((string)(this["COULD_NOT_CONNECT"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("The system cannot find the path specified.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string BAD_CONNECTED_URL {
            get {
                return ((string)(this["BAD_CONNECTED_URL"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Connecting...")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string CONNECTING {
            get {
                return ((string)(this["CONNECTING"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Registering...")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string REGISTERING {
            get {
                return ((string)(this["REGISTERING"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Initializing...")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string INITIALIZING {
            get {
                return ((string)(this["INITIALIZING"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Reconnecting...")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string RECONNECTING {
            get {
                return ((string)(this["RECONNECTING"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("The remote pc requires the authentication settings. Would you like to authenticate?")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AUTHENTICATION_INFO {
            get {
                return ((string)(this["AUTHENTICATION_INFO"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("The password or user name is not correct. Would you like to fix the authenticatio" +
            "n settings?")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AUTHENTICATION_INCORRECT {
            get {
                return ((string)(this["AUTHENTICATION_INCORRECT"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("You are not currently logged, would you like to login?")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string WOULD_YOU_LIKE_TO_LOGIN {
            get {
                return ((string)(this["WOULD_YOU_LIKE_TO_LOGIN"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("You are not connected to this share, would you like to connect?")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string WOULD_YOU_LIKE_TO_CONNECT {
            get {
                return ((string)(this["WOULD_YOU_LIKE_TO_CONNECT"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Leaf is currently running and needs to be stopped before running {0}.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string LEAF_ALREADY_RUNNING {
            get {
                return ((string)(this["LEAF_ALREADY_RUNNING"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("{0} is currently running and needs to be stopped before running {1}, would you like " +
            "to stop its?")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string LEAFSERVICE_ALREADY_RUNNING {
            get {
                return ((string)(this["LEAFSERVICE_ALREADY_RUNNING"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("{0} Please manually rename folder {1} to {2}.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ACCESS_DENIED_TO_FOLDER {
            get {
                return ((string)(this["ACCESS_DENIED_TO_FOLDER"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("In order to create a Leaf share for this folder, \'Leaf\' must be started and you must" +
            " be logged in to the application.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string DISABLE_LEAF_SERVICE {
            get {
                return ((string)(this["DISABLE_LEAF_SERVICE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("The member you are trying to connect to may be running a local firewall that is blo" +
            "cking connections from forming on the Leaf Network Adapter.  \r\nPlease notifiy " +
            "this member that they need to properly configure their local firewall software." +
            "  For more information, please visit  http://support.vendor.example/guides.h" +
            "tml or contact support at  support@vendor.example.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ERROR_10060 {
            get {
                return ((string)(this["ERROR_10060"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("You have more than one network adapter that has a conflicting IP address with \r\ny" +
            "our ZalnoRix Adatper. \u00a0Please disable the following adapter: {0}.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string DISABLE_NETWORK_ADAPTER1 {
            get {
                return ((string)(this["DISABLE_NETWORK_ADAPTER1"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Your ZalnoRix Adapter is not configured properly, please contact support@vendo" +
            "r.example.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string DISABLE_NETWORK_ADAPTER2 {
            get {
                return ((string)(this["DISABLE_NETWORK_ADAPTER2"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Please make sure you setup port forwarding in your router/firewall to forward the p" +
            "ort you have \r\nchosen here to the private IP address of this machine running \'L" +
            "eaf\'.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ENABLE_PORT_FORWARDING {
            get {
                return ((string)(this["ENABLE_PORT_FORWARDING"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("The p2p connections failed.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string P2P_CONNECTION_ERROR {
            get {
                return ((string)(this["P2P_CONNECTION_ERROR"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Your message history has become large, please delete old items.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MESSAGE_BIG_DBSIZE {
            get {
                return ((string)(this["MESSAGE_BIG_DBSIZE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Member {0} already present in the current network.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ERR_USER_ALREADY_EXIST {
            get {
                return ((string)(this["ERR_USER_ALREADY_EXIST"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Earlier, the member {0} was removed from current network.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ERR_USER_ALREADY_EXIST_BUT_REMOVED {
            get {
                return ((string)(this["ERR_USER_ALREADY_EXIST_BUT_REMOVED"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("You can not add the owner to his own network.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ERR_USER_OWNER_NETWORK {
            get {
                return ((string)(this["ERR_USER_OWNER_NETWORK"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("You must specify a first name.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ERR_TB_FIRSTNAME {
            get {
                return ((string)(this["ERR_TB_FIRSTNAME"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("You must specify a last name.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ERR_TB_LASTNAME {
            get {
                return ((string)(this["ERR_TB_LASTNAME"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("You must specify a user name.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ERR_TB_USERNAME {
            get {
                return ((string)(this["ERR_TB_USERNAME"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("You must enter \"{0}\".")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ERR_TB_FIELD {
            get {
                return ((string)(this["ERR_TB_FIELD"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("You must specify a password.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ERR_TB_PASSWORD {
            get {
                return ((string)(this["ERR_TB_PASSWORD"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("You must specify a Re-enter password.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ERR_TB_REENTERPASSWORD {
            get {
                return ((string)(this["ERR_TB_REENTERPASSWORD"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Passwords do not match.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ERR_PASSWORDS {
            get {
                return ((string)(this["ERR_PASSWORDS"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("You must specify an email address.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ERR_TB_EMAIL {
            get {
                return ((string)(this["ERR_TB_EMAIL"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Format of the field {0} is wrong. Your {0} may only contain letters, numbers, _ and" +
            " . in it.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string REGISTRATION_DLG_ERR_USER_FORMAT {
            get {
                return ((string)(this["REGISTRATION_DLG_ERR_USER_FORMAT"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Value of the field {0} is wrong.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ERROR_VALUE {
            get {
                return ((string)(this["ERROR_VALUE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Format of the field {0} is wrong. Your {0} may only contain letters, numbers, _ and" +
            " . in it \r\nand must be at least 6 characters long.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string REGISTRATION_DLG_ERR_PASSWORD_FORMAT {
            get {
                return ((string)(this["REGISTRATION_DLG_ERR_PASSWORD_FORMAT"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Format of the field {0} is wrong. Please input correct the format of e-mail.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string REGISTRATION_DLG_ERR_EMAIL_FORMAT {
            get {
                return ((string)(this["REGISTRATION_DLG_ERR_EMAIL_FORMAT"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Format of the string is wrong. Please input correct the format of string: the full" +
            " name, user id or email.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string USER_DLG_ERR_LOOKUPTEXT_FORMAT {
            get {
                return ((string)(this["USER_DLG_ERR_LOOKUPTEXT_FORMAT"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Unable to register user - Invalid or duplicate user credentials specified.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ERR_SRVR_REG {
            get {
                return ((string)(this["ERR_SRVR_REG"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Please wait...")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string STRING_HEADBAND_LOOKUP {
            get {
                return ((string)(this["STRING_HEADBAND_LOOKUP"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("No users with email address [{0}] were found, would you like to send an email inv" +
            "itation to this persion?\"")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string STRING_NONE_LOOKUP_EMAIL {
            get {
                return ((string)(this["STRING_NONE_LOOKUP_EMAIL"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("No users with name or Leaf user ID [{0}] were found. You may try to look up by" +
            " email address and if no matches are found you can send and email invitation.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string STRING_NONE_LOOKUP_USER {
            get {
                return ((string)(this["STRING_NONE_LOOKUP_USER"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Example: johnsmith@mail.example, john@webmail.example.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string STRING_EXPLAININPUT_LOOKUP {
            get {
                return ((string)(this["STRING_EXPLAININPUT_LOOKUP"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Leaf Community Edition\r\nVersion {0}\r\n\r\nCopyright (c) 2006 ZalnoRix.  Al" +
            "l rights reserved.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ABOUT_DLG_TEXT {
            get {
                return ((string)(this["ABOUT_DLG_TEXT"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("{0} {1} has declined your invitation")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string DECLINE_MESSAGE {
            get {
                return ((string)(this["DECLINE_MESSAGE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Network {0} have been removed")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string DELETE_NETWORK_MESSAGE {
            get {
                return ((string)(this["DELETE_NETWORK_MESSAGE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("User {1} {2} has been removed from {0}\r\nRemoving user")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string DELETE_MEMBER_MESSAGE {
            get {
                return ((string)(this["DELETE_MEMBER_MESSAGE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("License is in use by another user. If this is a problem please contact support@ven" +
            "dor.example.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string COULD_NOT_INITIALIZE1 {
            get {
                return ((string)(this["COULD_NOT_INITIALIZE1"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Problem with license. Please contact support@vendor.example.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string COULD_NOT_INITIALIZE2 {
            get {
                return ((string)(this["COULD_NOT_INITIALIZE2"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("You have been removed from {0} \r\nRemoving network")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string DELETE_MEMBER_MESSAGE_FOR_LOGGEDUSER {
            get {
                return ((string)(this["DELETE_MEMBER_MESSAGE_FOR_LOGGEDUSER"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("{1} was added to {0} network")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ADD_MEMBER_MESSAGE {
            get {
                return ((string)(this["ADD_MEMBER_MESSAGE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("User {1} has accepted invitation for {0}")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ADD_MEMBER_MESSAGE_FOR_OWNER {
            get {
                return ((string)(this["ADD_MEMBER_MESSAGE_FOR_OWNER"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("You have been invited to join {0} [{1}] {2} network with the following member(s):")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string INVITE_MESSAGE {
            get {
                return ((string)(this["INVITE_MESSAGE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("The server returned error: \"{0}\"")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ERROR_FROM_SERVER {
            get {
                return ((string)(this["ERROR_FROM_SERVER"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Network {0} already contain {1} share.Do you want its remove?")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ENABLE_SHARE_QUESTION {
            get {
                return ((string)(this["ENABLE_SHARE_QUESTION"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Do you want to delete {0}")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string DELETE_NETWORK_QUESTION {
            get {
                return ((string)(this["DELETE_NETWORK_QUESTION"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Do you want to leave network {0}")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string DELETE_MEMBER_QUESTION {
            get {
                return ((string)(this["DELETE_MEMBER_QUESTION"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Are you sure you want to disconnect?")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string DISCONNECT_NETWORK_QUESTION {
            get {
                return ((string)(this["DISCONNECT_NETWORK_QUESTION"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Making networking changes...\r\nInvitations will be sent to added users. These users" +
            " must accept your invitation before they can access the network. \r\nRemoved user" +
            "s will be deleted from the network and will be notified.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string TEXT_SENDING_NOTIFICATIONS_SCREEN {
            get {
                return ((string)(this["TEXT_SENDING_NOTIFICATIONS_SCREEN"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Share folder is already presented for this network.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string SHARE_ALREADY_EXIST_CURR_NET {
            get {
                return ((string)(this["SHARE_ALREADY_EXIST_CURR_NET"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("The share {0} cannot be set.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ERR_ADD_SHARE1 {
            get {
                return ((string)(this["ERR_ADD_SHARE1"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("The share {0} cannot be set, because the service is not started.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ERR_ADD_SHARE2 {
            get {
                return ((string)(this["ERR_ADD_SHARE2"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("The device or directory \"{0}\" does not exist.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ERR_ADD_SHARE3 {
            get {
                return ((string)(this["ERR_ADD_SHARE3"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("The share {0} with type {1} is already presented at the network {2}.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string SHARE_ALREADY_EXIST_OTHER_NET {
            get {
                return ((string)(this["SHARE_ALREADY_EXIST_OTHER_NET"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Please click \"Try Again\" to re-enter your ID and password. If you forgotten your I" +
            "D or password. click \"Log in Problems?\"")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string LOGIN_ERROR_PANEL_MESSAGE {
            get {
                return ((string)(this["LOGIN_ERROR_PANEL_MESSAGE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Lost connection to server and you can not make new connections until server is onlin" +
            "e, please wait.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string WEB_CONNECTION_ERROR {
            get {
                return ((string)(this["WEB_CONNECTION_ERROR"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Connection to server was restored.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string WEB_CONNECTION_RESTORE {
            get {
                return ((string)(this["WEB_CONNECTION_RESTORE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("A connection to the server could not be established; this error may occur if you a" +
            "re on a network that uses a proxy server or \r\nif you have previously configured" +
            " \'Leaf\' to use a proxy server and the proxy server has changed.  \r\nWould you li" +
            "ke to configure \'Leaf\' to use a proxy to connect to the Internet?")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string NET_CONNECTION_ERROR {
            get {
                return ((string)(this["NET_CONNECTION_ERROR"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("You must enter an ID and password.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ERR_TB_ID_OR_PASSWORD {
            get {
                return ((string)(this["ERR_TB_ID_OR_PASSWORD"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("You must enter either Leaf ID, Full Name or Email Address to look up members.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ERR_TB_FIELD_LOOKUP {
            get {
                return ((string)(this["ERR_TB_FIELD_LOOKUP"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Application Initialization error.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string APP_INIT_ERROR {
            get {
                return ((string)(this["APP_INIT_ERROR"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("You have been signed out of leaf because you are\r\nsigned in on another computer.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string SIGNED_ANOTHER_COMP {
            get {
                return ((string)(this["SIGNED_ANOTHER_COMP"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Do you would like to create a shortcut for this folder.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string CREATE_FOLDER_QUESTION {
            get {
                return ((string)(this["CREATE_FOLDER_QUESTION"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("The Network name has inadmissible character.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string NEW_NAME_ERROR {
            get {
                return ((string)(this["NEW_NAME_ERROR"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("The network name already is used, please choose the new name of the resource.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string SHARE_NAME_ALREADY_PRESENT {
            get {
                return ((string)(this["SHARE_NAME_ALREADY_PRESENT"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("The share name should not be equal to predefined identifier of app, please choose" +
            " the new name of the resource.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string SHARE_NAME_EQUAL_PREDEFINED {
            get {
                return ((string)(this["SHARE_NAME_EQUAL_PREDEFINED"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Do you would like to create a shortcut for this folder?")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ADD_SHORTCUT_QUESTION {
            get {
                return ((string)(this["ADD_SHORTCUT_QUESTION"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Game server for {0} network")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string XBOX_WMEDIA_FORM_TITLE {
            get {
                return ((string)(this["XBOX_WMEDIA_FORM_TITLE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Select users that are allowed to access your game server :")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string XBOX_WMEDIA_FORM_LABLE {
            get {
                return ((string)(this["XBOX_WMEDIA_FORM_LABLE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Please select the network that contains the member(s) you want to allow access to" +
            " this folder :")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string REMOTE_SHARE_LABELE {
            get {
                return ((string)(this["REMOTE_SHARE_LABELE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Connect on {0} network")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string VPN_FORM_TITLE {
            get {
                return ((string)(this["VPN_FORM_TITLE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Unknown error code")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string P2P_CONNECTION_UNKNOWN_ERROR {
            get {
                return ((string)(this["P2P_CONNECTION_UNKNOWN_ERROR"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Socket error code: {0}")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string SOCKET_CONNECTION_ERROR {
            get {
                return ((string)(this["SOCKET_CONNECTION_ERROR"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Leaf has encountered an error connecting to the following members: {0}\r\n\r\nPlease " +
            "try to disconnect then reconnect to a network.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string P2P_CONNECTION_ERROR_EXT {
            get {
                return ((string)(this["P2P_CONNECTION_ERROR_EXT"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Could not connected you with all members of game share.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string WARNING_XBOX_CONNECTION {
            get {
                return ((string)(this["WARNING_XBOX_CONNECTION"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("First it is necessary to create network.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string WARNING_NECESSARY_TO_CREATE_NETWORK {
            get {
                return ((string)(this["WARNING_NECESSARY_TO_CREATE_NETWORK"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("A newer version is avalable, would you like to update your application?")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string WARNING_CHECK_VERSION1 {
            get {
                return ((string)(this["WARNING_CHECK_VERSION1"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("A newer version is avalable, would you like to update your application?")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string WARNING_CHECK_VERSION2 {
            get {
                return ((string)(this["WARNING_CHECK_VERSION2"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("A newer version is available and it is required to continue to use \'Leaf Standar" +
            "d Edition\'.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string WARNING_CHECK_VERSION3 {
            get {
                return ((string)(this["WARNING_CHECK_VERSION3"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("You can not be able to look up yourself.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ERROR_LOOKUP_YOURSELF {
            get {
                return ((string)(this["ERROR_LOOKUP_YOURSELF"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("For more informatiom, please visit:")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string CONNECTION_ERROR_DLG_INFO {
            get {
                return ((string)(this["CONNECTION_ERROR_DLG_INFO"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("No Updates Available")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MESSAGE_NO_UPDATE {
            get {
                return ((string)(this["MESSAGE_NO_UPDATE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Leaf is currently running under another users profile. Only one instance at a time" +
            " of Leaf is allowed to run on your machine.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ERROR_USER_LOGGIN_ANOTHER_PROFILE {
            get {
                return ((string)(this["ERROR_USER_LOGGIN_ANOTHER_PROFILE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Please enter network name (ex., Friends, Co-workers)")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string LABLE_TEXT_NETWORK_NOTE {
            get {
                return ((string)(this["LABLE_TEXT_NETWORK_NOTE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Initialization Failed")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string P2P_INIT_ERROR {
            get {
                return ((string)(this["P2P_INIT_ERROR"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("User ID you have chosen is currently  in use, please try another.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string REGISTRATION_ERROR_MESSAGE {
            get {
                return ((string)(this["REGISTRATION_ERROR_MESSAGE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Click register to try again, or back to make changes...")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string REGISTRATION_ERROR_TEXT {
            get {
                return ((string)(this["REGISTRATION_ERROR_TEXT"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Connection problem...\r\nPlease check your network connection and try logging in" +
            " again.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string REGISTRATION_CONNECTERROR_TEXT {
            get {
                return ((string)(this["REGISTRATION_CONNECTERROR_TEXT"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Registration complete...")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string REGISTRATION_COMPLETE_TEXT {
            get {
                return ((string)(this["REGISTRATION_COMPLETE_TEXT"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("(For ex., john_smith, j.smith, jsmith01)")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string REGISTRATION_DLG_EXPLAIN_FORMAT_USERID {
            get {
                return ((string)(this["REGISTRATION_DLG_EXPLAIN_FORMAT_USERID"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("There occured the error when creating environment of the app.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string WARNING_ENVIRONMENT_MESSAGE {
            get {
                return ((string)(this["WARNING_ENVIRONMENT_MESSAGE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Select the users\u00a0from the list below\u00a0with whom\u00a0would like to estab" +
            "lish a\u00a0private network connection:")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string VPNDLG_NOTE_TEXT {
            get {
                return ((string)(this["VPNDLG_NOTE_TEXT"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Select the users\u00a0from the list below\u00a0with whom\u00a0would like to estab" +
            "lish a\u00a0onnection to remote PC:")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string RDCDLG_NOTE_TEXT {
            get {
                return ((string)(this["RDCDLG_NOTE_TEXT"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Error communicating with server.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string METHODS_WEB_SERVER_ERROR_MSG {
            get {
                return ((string)(this["METHODS_WEB_SERVER_ERROR_MSG"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Error communicating with licensing server.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string LICENSING_SERVER_ERROR_MSG {
            get {
                return ((string)(this["LICENSING_SERVER_ERROR_MSG"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("{0} signed in successfully.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string LOGGEDIN_SUCCESSFUL {
            get {
                return ((string)(this["LOGGEDIN_SUCCESSFUL"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("An client is signing out ...")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string LOGGING {
            get {
                return ((string)(this["LOGGING"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Please wait, while we verify your licensing.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string LICENSING_PROC {
            get {
                return ((string)(this["LICENSING_PROC"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Your key has been validated, please press OK to begin using Leaf Standard Edition.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string LICENSING_PROC_SUCCESSFUL {
            get {
                return ((string)(this["LICENSING_PROC_SUCCESSFUL"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Thank you for using Leaf Standard Edition, your annual subscription has expired. " +
            "Please press Buy if you would like to purchase a new subscription.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string LICENSING_KEY_PAID_EXPIRED {
            get {
                return ((string)(this["LICENSING_KEY_PAID_EXPIRED"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Thank you for trying Leaf Standard Edition, your 30-day trial has expired.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string LICENSING_KEY_TRIAL_EXPIRED {
            get {
                return ((string)(this["LICENSING_KEY_TRIAL_EXPIRED"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("The license key and/or serial number you entered is not valid, please press Back" +
            " to try again.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string LICENSING_KEY_PAID_INVALID {
            get {
                return ((string)(this["LICENSING_KEY_PAID_INVALID"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Your trial period has expired, please press Back if you would like to purchase a n" +
            "ew subscription.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string LICENSING_KEY_TRIAL_INVALID {
            get {
                return ((string)(this["LICENSING_KEY_TRIAL_INVALID"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("You have {0} days left on your trial period.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string LICENSING_KEY_TRIAL {
            get {
                return ((string)(this["LICENSING_KEY_TRIAL"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Please enter your license key or press Next to continue with a 30-day trial.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string LICENSING_KEY_EMPTY {
            get {
                return ((string)(this["LICENSING_KEY_EMPTY"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Preparing to Log out...")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MAINFORM_LOGOUT_NTFY {
            get {
                return ((string)(this["MAINFORM_LOGOUT_NTFY"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Waiting for server connection...")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MAINFORM_WAITINGFOR_CONN {
            get {
                return ((string)(this["MAINFORM_WAITINGFOR_CONN"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Verifying server connection...")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MAINFORM_VRFY_SERVCONN {
            get {
                return ((string)(this["MAINFORM_VRFY_SERVCONN"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("P2P settings from config file were not recognized properly.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string P2P_CONFIG_ERROR {
            get {
                return ((string)(this["P2P_CONFIG_ERROR"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("The p2p connections failed.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string P2P_CONN_ERROR {
            get {
                return ((string)(this["P2P_CONN_ERROR"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Unable to read from the file!")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MSG_CANNOT_READ_FILE {
            get {
                return ((string)(this["MSG_CANNOT_READ_FILE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Unable to open the file!")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MSG_CANNOT_OPEN_FILE {
            get {
                return ((string)(this["MSG_CANNOT_OPEN_FILE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("The file is corrupted!")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MSG_CORRUPTED_FILE {
            get {
                return ((string)(this["MSG_CORRUPTED_FILE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Unable to read from the setting file!")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MSG_CANNOT_READ_STTGS_FILE {
            get {
                return ((string)(this["MSG_CANNOT_READ_STTGS_FILE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("The setting file is corrupted!")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MSG_CORRUPTED_SETTGS_FILE {
            get {
                return ((string)(this["MSG_CORRUPTED_SETTGS_FILE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Unable to save!")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MSG_CANNOT_SAVE_FILE {
            get {
                return ((string)(this["MSG_CANNOT_SAVE_FILE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Customized client-side scaling width or height is invalid!")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MSG_SCALING_INVALID {
            get {
                return ((string)(this["MSG_SCALING_INVALID"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Please specify the RDC server to connect to!")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MSG_NEEDTO_SPECIFY_RDC {
            get {
                return ((string)(this["MSG_NEEDTO_SPECIFY_RDC"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Please specify the host and/or the display/port to connect to!")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MSG_NEEDTO_SPECIFY_HOSTPORT {
            get {
                return ((string)(this["MSG_NEEDTO_SPECIFY_HOSTPORT"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Please specify the port to connect to!")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MSG_NEEDTO_SPECIFY_PORT {
            get {
                return ((string)(this["MSG_NEEDTO_SPECIFY_PORT"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("The port is invalid!")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MSG_RDC_PORT_INVALID {
            get {
                return ((string)(this["MSG_RDC_PORT_INVALID"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("The listening port is invalid!")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MSG_RDC_LISTENING_PORT_INVALID {
            get {
                return ((string)(this["MSG_RDC_LISTENING_PORT_INVALID"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Unable to save the history file!")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MSG_CANNOT_SAVE_HISTORY_FILE {
            get {
                return ((string)(this["MSG_CANNOT_SAVE_HISTORY_FILE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("The history file is corrupted!")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MSG_CORRUPTED_HISTORY_FILE {
            get {
                return ((string)(this["MSG_CORRUPTED_HISTORY_FILE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Unable to save defaults!")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MSG_CANNOT_SAVE_DEFAULTS {
            get {
                return ((string)(this["MSG_CANNOT_SAVE_DEFAULTS"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Width and height must be non-zero.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MSG_WGHT_HGT_NONZERO {
            get {
                return ((string)(this["MSG_WGHT_HGT_NONZERO"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Width or height is invalid!")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MSG_WGHT_HGT_INVALID {
            get {
                return ((string)(this["MSG_WGHT_HGT_INVALID"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Unable to communicate with the server!")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MSG_CANNOT_CONNECT_TOSERVER {
            get {
                return ((string)(this["MSG_CANNOT_CONNECT_TOSERVER"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("The server is sending SetColorMapEntries!")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MSG_SERVER_SENDS_SETCLRMPENTRIES {
            get {
                return ((string)(this["MSG_SERVER_SENDS_SETCLRMPENTRIES"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("The server is sending unknown message!")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MSG_SERVER_SENDS_UNKNOWN_MSG {
            get {
                return ((string)(this["MSG_SERVER_SENDS_UNKNOWN_MSG"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Server is using unknown encoding!")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string MSG_SERVER_SENDS_UNKNOWN_ENC {
            get {
                return ((string)(this["MSG_SERVER_SENDS_UNKNOWN_ENC"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Folder share for {0} network")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string CAPTION_LIST_SHARE_DLG {
            get {
                return ((string)(this["CAPTION_LIST_SHARE_DLG"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("Could not run command.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string COULD_NOT_RUN_COMMAND {
            get {
                return ((string)(this["COULD_NOT_RUN_COMMAND"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("You are using a relayed connection to the following DalvaVia devices: {0}.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string P2P_CONNECTION_WARNING {
            get {
                return ((string)(this["P2P_CONNECTION_WARNING"]));
            }
        }

        [global::System.Configuration.DefaultSettingValueAttribute("User {0} is disconnected from network.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string USER_DISCONNECTED_FROM_NET {
            get {
                return ((string)(this["USER_DISCONNECTED_FROM_NET"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("{0} from network {1} is now online")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string USER_ONLINE {
            get {
                return ((string)(this["USER_ONLINE"]));
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("{0} from network {1} is now offline")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string USER_OFFLINE {
            get {
                return ((string)(this["USER_OFFLINE"]));
            }
        }
    }
}
