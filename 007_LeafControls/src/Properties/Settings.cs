namespace Leaf.Controls.Properties {
    
    
    /// <summary>
    /// Application-scoped settings of the controls library. Each value comes from the
    /// application's config file if present, otherwise from its DefaultSettingValue attribute.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// How long a toast stays open, in milliseconds.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5000")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public long TOAST_TIMEOUT {
            get {
                return ((long)(this["TOAST_TIMEOUT"]));
            }
        }
        
        /// <summary>
        /// How long a toast takes to fade in, in milliseconds.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("250")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int TOAST_DURATION {
            get {
                return ((int)(this["TOAST_DURATION"]));
            }
        }
    }
}
