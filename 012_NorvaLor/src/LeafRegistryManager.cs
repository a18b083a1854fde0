using System;
using Microsoft.Win32;
using NorvaLor;
using System.Drawing;

namespace NorvaLor {
    // manage all the information recorded in the Windows Register
    public class LeafRegistryManager : LeafBaseRegistry {
        // which applciation is currently runing: ie. lfclient.exe
        protected const string VAL_CURRAPPNAME = "Current_App_Name";

        /// <summary>
        /// Both RDC values are stored under the machine key, so they are shared by all users.
        /// </summary>
        protected const string VAL_RDCSERVER_PORT = "RDC_Server_Port";
        protected const string VAL_RDCSERVER_PSWD = "RDC_Server_Pswd";
        // indicates whether hide the leaf software when start
        protected const string VAL_HIDE = "Hide";

        // web server setting: Web_Dir, Web_Port
        protected const string VAL_HTTPDIR = "Web_Dir";
        protected const string VAL_HTTPPORT = "Web_Port";

        /// <summary>
        /// Single process-wide instance; the first Initialize call wins, and later calls with other
        /// arguments are ignored.
        /// </summary>
        private static LeafRegistryManager instance = null;

        protected LeafRegistryManager(bool IsWritable) : base(IsWritable) { }
        /// <summary>
        /// Setting CurrentAppName writes to the machine key during construction.
        /// </summary>
        protected LeafRegistryManager(bool IsWritable, string currentappname) : base(IsWritable) {
            CurrentAppName = currentappname;
        }

        public static void Initialize(bool IsWritable) {
            if (instance == null) {
                instance = new LeafRegistryManager(IsWritable);
            }
        }

        public static void Initialize(bool IsWritable, string currentappname) {
            if (instance == null) {
                instance = new LeafRegistryManager(IsWritable, currentappname);
            }
        }

        /// <summary>
        /// Null until Initialize has been called.
        /// </summary>
        public static LeafRegistryManager Instance {
            get { return instance; }
        }

        public bool HideLeaf {
            get {
                if (string.IsNullOrEmpty((string)GetValue(RegistryLocation.User, LeafRegistryManager.VAL_HIDE))) {
                    return false;
                } else {
                    // A non-empty value other than "True"/"False" throws a FormatException here,
                    // unlike the proxy flags, which fall back to false.
                    return bool.Parse((string)GetValue(RegistryLocation.User, LeafRegistryManager.VAL_HIDE));
                }
            }
        }

        /// <summary>
        /// Stored as "X;Y", e.g. "120;80" gives Point(120, 80); a missing or malformed value gives
        /// Point.Empty.
        /// </summary>
        public System.Drawing.Point GetLocation {
            get {
                object Value;
                String[] Str;
                System.Drawing.Point Point;
                try {
                    if ((Value = GetValue(RegistryLocation.User, LeafRegistryManager.VAL_WINDOW_LOCATION)) == null) {
                        Point = System.Drawing.Point.Empty;
                    } else {
                        String String1 = Convert.ToString(Value);
                        Str = String1.Split(new char[] { ';' });
                        Point = new System.Drawing.Point(Convert.ToInt32(Str[0]), Convert.ToInt32(Str[1]));
                    }
                } catch {
                    Point = System.Drawing.Point.Empty;
                }
                return Point;
            }
            set {
                SetValue(RegistryLocation.User, LeafRegistryManager.VAL_WINDOW_LOCATION, string.Format("{0};{1}", value.X.ToString(), value.Y.ToString()));
            }
        }

        public string HTTPDir {
            get {
                string HttpDir = (string)GetValue(RegistryLocation.User, LeafRegistryManager.VAL_HTTPDIR);
                return (string.IsNullOrEmpty(HttpDir)) ? string.Empty : HttpDir;
            }
        }

        public int HTTPPort {
            get {
                string HttpPort = (string)GetValue(RegistryLocation.User, LeafRegistryManager.VAL_HTTPPORT);
                // -1 means not configured; a non-numeric value throws.
                return (string.IsNullOrEmpty(HttpPort)) ? -1 : Convert.ToInt32(HttpPort);
            }
        }

        public string CurrentAppName {
            get {
                return (string.IsNullOrEmpty((string)GetValue(RegistryLocation.Machine, LeafRegistryManager.VAL_CURRAPPNAME))) ?
                    string.Empty : (string)GetValue(RegistryLocation.Machine, LeafRegistryManager.VAL_CURRAPPNAME);
            }
            set {
                // Null or empty names are ignored, so the stored name can't be cleared through
                // this setter.
                if (!string.IsNullOrEmpty(value)) {
                    SetValue(RegistryLocation.Machine, LeafRegistryManager.VAL_CURRAPPNAME, value);
                }
            }
        }

        public override int RDCServerPort {
            get {
                string port = (string)GetValue(RegistryLocation.Machine, LeafRegistryManager.VAL_RDCSERVER_PORT);
                return (string.IsNullOrEmpty(port)) ? 0 : Convert.ToInt32(port);
            }
            set {
                SetValue(RegistryLocation.Machine, LeafRegistryManager.VAL_RDCSERVER_PORT, value.ToString());
            }
        }

        public override byte[] RDCServerPswd {
            get {
                // The value must be binary; any other type makes the cast throw inside GetValue,
                // which then returns string.Empty, so the outer cast throws here.
                byte[] pswd = (byte[])GetValue(RegistryLocation.Machine, LeafRegistryManager.VAL_RDCSERVER_PSWD);
                return (pswd == null) ? new byte[0] : pswd;
            }
            set {
                SetValue(RegistryLocation.Machine, LeafRegistryManager.VAL_RDCSERVER_PSWD, value);
            }
        }
    }
}
