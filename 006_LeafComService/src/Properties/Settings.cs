namespace LeafComService.Properties {
    
    
    /// <summary>
    /// Application-scoped settings of the COM service object. Each value comes from the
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
        /// Prefix of the name of the HTTP remoting channel each RallaLixService registers
        /// ("&lt;ServiceName&gt;_&lt;n&gt;", with the first n not yet taken in the process).
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("RallaLixService")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string ServiceName {
            get {
                return ((string)(this["ServiceName"]));
            }
        }
    }
}
