namespace NorvaLor {
    /// <summary>
    /// Fixed names and registry paths; LeafBaseRegistry reads them when its statics are
    /// initialised.
    /// </summary>
    public abstract class ApplicationSettings {
        public static string AppName {
            get {
                return "Leaf.exe";
            }
        }

        public static string AppNameWOExt {
            get {
                return "Leaf";
            }
        }

        public static string AppDescription {
            get {
                return "Leaf CE";
            }
        }

        public static string SubKey1 {
            get {
                return @"SOFTWARE\ZalnoRix\Leaf Community Edition";
            }
        }

        /// <summary>
        /// Used as the parent of the per-user "Run" subkey for start-with-Windows.
        /// </summary>
        public static string SubKey2 {
            get {
                return @"Software\Microsoft\Windows\CurrentVersion";
            }
        }

        /// <summary>
        /// Appended to the registry install folder to form InstallDir.
        /// </summary>
        public static string PathAppendix {
            get {
                return @"Leaf CE\bin";
            }
        }

        public static string ShortCutExtension {
            get {
                return "lfe";
            }
        }
    }
}
