namespace AddIn.Leaf.Explorer.Extension {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("AddIn.Leaf.Explorer.Extension.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   The context menu bitmap shown before Windows Vista.
        /// </summary>
        internal static System.Drawing.Bitmap Explorer_Context_Menu {
            get {
                object obj = ResourceManager.GetObject("Explorer_Context_Menu", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   The context menu icon (its images by size) from Windows Vista on.
        /// </summary>
        internal static System.Drawing.Icon Explorer_Context_Menu_Icon {
            get {
                object obj = ResourceManager.GetObject("Explorer_Context_Menu_Icon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
    }
}
