using System;
using Microsoft.Win32;
using System.Configuration;
using System.IO;

namespace NorvaLor {
    /// <summary>
    /// Base class for all registry access; every accessor opens a fresh key and closes it before
    /// returning, so no RegistryKey is held between calls.
    /// </summary>
    public class LeafBaseRegistry{
        public const string KEY_DEFAULT_USER = @".DEFAULT\SOFTWARE\ZalnoRix";
        /// <summary>
        /// Static and resolved from ApplicationSettings at type load, so it cannot be a const like
        /// the default-user key.
        /// </summary>
        public static string KEY_LEAFCLIENT = ApplicationSettings.SubKey1;
        public static string KEY_WINCURVERSION = ApplicationSettings.SubKey2;

        public const string VAL_INSTALLDIR = "Install_Dir";
        public const string VAL_CURRENT_VERSION = "CURRENT_VERSION";
        public const string VAL_WINDOW_LOCATION = "WINDOW_LOCATION";
        public const string VAL_ENABLE_LOG = "Enable Log File";
        public const string VAL_LASTUSER = "Last User";
        public const string VAL_AUTOLOGIN = "Auto Login";
        public const string SUBKEY_AUTORUN = "Run";
        public static string VAL_AUTORUN = ApplicationSettings.AppDescription;

        public const string VAL_ENABLEPROXY = "ENABLE_PROXY";
        public const string VAL_MANUALLYPROXY = "MANUALLY_PROXY";
        public const string VAL_ENABLEPROXYACT = "ENABLE_PROXY_ACCOUNT";
        public const string VAL_PROXY = "PROXY_SETTINGS";
        public const string VAL_PROXYACCOUNT = "PROXY_ACCOUNT";

        public const string VAL_SERVURL = "RemObj_URL";

        protected bool IsWritable = true;

        /// <summary>
        /// When IsWritable is true, missing machine or user keys are created on open; when false, a
        /// missing key is only reported, never created.
        /// </summary>
        protected LeafBaseRegistry(bool IsWritable) {
            this.IsWritable = IsWritable;

            // make sure the registry is readable
            try {
                // These keys are opened only to probe access and are never closed here.
                RegistryKey Machine    = LocationToKey(RegistryLocation.Machine);
                RegistryKey User       = LocationToKey(RegistryLocation.User);
                RegistryKey DefaultKey = LocationToKey(RegistryLocation.DefUser);

                // A missing default-user key is not checked, so only the machine and current-user
                // keys decide whether construction fails.
                if (Machine == null || User == null) {
                    string ErrStr = "Unable to read register [{0}]";
                    if (Machine == null && User == null) {
                        ErrStr = string.Format(ErrStr,
                            string.Format("HKEY_LOCAL_MACHINE\\{0}", ApplicationSettings.SubKey1) + ", " +
                            string.Format("HKEY_CURRENT_USER\\{0}", ApplicationSettings.SubKey1));
                    } else if (Machine == null) {
                        ErrStr = string.Format(ErrStr,
                            string.Format("HKEY_LOCAL_MACHINE\\{0}", ApplicationSettings.SubKey1));
                    } else if (User == null) {
                        ErrStr = string.Format(ErrStr,
                            string.Format("HKEY_CURRENT_USER\\{0}", ApplicationSettings.SubKey1));
                    }
                    // Read-only instances tolerate missing keys; the getters then fall back to
                    // their defaults.
                    if (IsWritable) {
                        throw new ConfigurationException(ErrStr);
                    }
                }
            } catch (Exception ex) {
                // This also catches the ConfigurationException thrown just above, so the caller
                // always sees the wrapped "Register accessing error" message.
                throw new ConfigurationException(string.Format("Register accessing error: {0}.", ex.Message));
            }
        }

        /// <summary>
        /// Returns null when the key is missing, but string.Empty when opening or reading throws,
        /// so callers cannot treat null as the only "absent" result.
        /// </summary>
        public virtual object GetValue(RegistryLocation loc, string name) {
            RegistryKey Key = null;
            try {
                Key = LocationToKey(loc);
                return (Key == null) ? null : Key.GetValue(name);
            } catch (Exception) {
                return string.Empty;
            } finally {
                if (Key != null) {
                    Key.Close();
                }
            }
        }

        public virtual string GetValue(RegistryLocation loc, string subKey, string name) {
            RegistryKey Key = null;
            try {
                // Always opened read-only, even on a writable instance, so a read never creates
                // the subkey.
                Key = GetSubKey(LocationToKey(loc), subKey, false);
                // The cast throws for a non-string value, and the catch turns that into
                // string.Empty.
                return (Key == null) ? null : (string)Key.GetValue(name);
            } catch (Exception) {
                return string.Empty;
            } finally {
                if (Key != null) {
                    Key.Close();
                }
            }
        }

        /// <summary>
        /// The default only applies when the value is missing from an existing key; a missing key
        /// still yields null.
        /// </summary>
        public virtual string GetValue(RegistryLocation loc, string name, object defaultValue) {
            RegistryKey Key = null;
            try {
                Key = LocationToKey(loc);
                return (Key == null) ? null : (string)Key.GetValue(name, defaultValue);
            } catch (Exception) {
                return string.Empty;
            } finally {
                if (Key != null) {
                    Key.Close();
                }
            }
        }

        /// <summary>
        /// Any failure is swallowed, including a null key on a read-only instance, so a write can
        /// silently do nothing.
        /// </summary>
        public virtual void SetValue(RegistryLocation loc, string name, object value) {
            RegistryKey Key = null;
            try {
                Key = LocationToKey(loc);
                Key.SetValue(name, value);
            } catch (Exception) {
            } finally {
                if (Key != null) {
                    Key.Close();
                }
            }
        }

        public virtual void SetValue(RegistryLocation loc, string subKey, string name, object value) {
            RegistryKey NewKey = null;
            try {
                // The parent key from LocationToKey is never closed here; only the subkey is.
                NewKey = GetSubKey(LocationToKey(loc), subKey, IsWritable);
                NewKey.SetValue(name, value);
            } catch (Exception) {
            } finally {
                if (NewKey != null) {
                    NewKey.Close();
                }
            }
        }

        public virtual void DeleteValue(RegistryLocation loc, string name) {
            RegistryKey Key = null;
            try {
                Key = LocationToKey(loc);
                // The false argument keeps a missing value from throwing.
                Key.DeleteValue(name, false);
            } catch (Exception) {
            } finally {
                if (Key != null) {
                    Key.Close();
                }
            }
        }

        public virtual void DeleteValue(RegistryLocation loc, string subKey, string name) {
            RegistryKey OldKey = null;
            try {
                OldKey = GetSubKey(LocationToKey(loc), subKey, IsWritable);
                OldKey.DeleteValue(name, false);
            } catch (Exception) {
            } finally {
                if (OldKey != null) {
                    OldKey.Close();
                }
            }
        }

        /// <summary>
        /// An unrecognised location leaves the key null.
        /// </summary>
        protected virtual RegistryKey LocationToKey(RegistryLocation loc) {
            RegistryKey Key = null;
            switch (loc) {
                case RegistryLocation.Machine:
                    Key = GetSubKey(Registry.LocalMachine, LeafBaseRegistry.KEY_LEAFCLIENT, IsWritable);
                    break;
                case RegistryLocation.User:
                    Key = GetSubKey(Registry.CurrentUser, LeafBaseRegistry.KEY_LEAFCLIENT, IsWritable);
                    break;
                case RegistryLocation.DefUser:
                    // Registry.Users plus ".DEFAULT" targets the default user profile, shared by
                    // every account, not the current user.
                    Key = GetSubKey(Registry.Users, LeafBaseRegistry.KEY_DEFAULT_USER, IsWritable);
                    break;
                case RegistryLocation.AutoRun:
                    Key = GetSubKey(Registry.CurrentUser, LeafBaseRegistry.KEY_WINCURVERSION, IsWritable);
                    break;
            }
            return Key;
        }

        /// <summary>
        /// With create set, a missing subkey is created and then reopened writable; with create
        /// false, the result may be null.
        /// </summary>
        protected virtual RegistryKey GetSubKey(RegistryKey key, string subkey, bool create) {
            RegistryKey Sub = key.OpenSubKey(subkey, create);
            if (Sub == null) {
                if (create) {
                    // The key returned by CreateSubKey is not kept; the OpenSubKey below supplies
                    // the returned handle.
                    key.CreateSubKey(subkey);
                }
            }
            return key.OpenSubKey(subkey, create);
        }

        /// <summary>
        /// Reads the registry twice: once for the null test and once for the value.
        /// </summary>
        public virtual string LastUser {
            get {
                return (GetValue(RegistryLocation.User, LeafBaseRegistry.VAL_LASTUSER) == null) ?
                    string.Empty : (string)GetValue(RegistryLocation.User, LeafBaseRegistry.VAL_LASTUSER);
            }
            set {
                SetValue(RegistryLocation.User, LeafBaseRegistry.VAL_LASTUSER, value);
            }
        }

        public virtual bool AutoLogin {
            get {
                string AutoLogin = (string)GetValue(RegistryLocation.User, LeafBaseRegistry.VAL_AUTOLOGIN);
                // A missing or empty value counts as true, so auto-login is on until it is
                // explicitly set to something other than "True".
                if (string.IsNullOrEmpty(AutoLogin) || AutoLogin.Equals(bool.TrueString)) {
                    return true;
                } else {
                    return false;
                }
            }
            set {
                SetValue(RegistryLocation.User, LeafBaseRegistry.VAL_AUTOLOGIN, value.ToString());
            }
        }

        public virtual bool EnableLogFile {
            get {
                string EnableLogFile = (string)GetValue(RegistryLocation.User, LeafBaseRegistry.VAL_ENABLE_LOG);
                // Opposite default to AutoLogin: any value other than missing, empty or "False"
                // turns logging on, including values that aren't booleans.
                if (string.IsNullOrEmpty(EnableLogFile) || EnableLogFile.Equals(bool.FalseString)) {
                    return false;
                } else {
                    return true;
                }
            }
            set {
                SetValue(RegistryLocation.User, LeafBaseRegistry.VAL_ENABLE_LOG, value.ToString());
            }
        }

        public virtual bool AutoDetectProxy {
            get {
                string autodetect = (string)GetValue(RegistryLocation.User, LeafBaseRegistry.VAL_ENABLEPROXY);
                if (string.IsNullOrEmpty(autodetect)) {
                    return false;
                }
                // bool.Parse accepts "True"/"False" in any case; anything else falls back to
                // false.
                try {
                    return bool.Parse(autodetect);
                } catch {
                    return false;
                }
            }
            set {
                SetValue(RegistryLocation.User, LeafBaseRegistry.VAL_ENABLEPROXY, value.ToString());
            }
        }

        public virtual bool ManuallyProxy {
            get {
                string manual = (string)GetValue(RegistryLocation.User, LeafBaseRegistry.VAL_MANUALLYPROXY);
                if (string.IsNullOrEmpty(manual)) {
                    return false;
                }
                try {
                    return bool.Parse(manual);
                } catch {
                    return false;
                }
            }
            set {
                SetValue(RegistryLocation.User, LeafBaseRegistry.VAL_MANUALLYPROXY, value.ToString());
            }
        }

        public virtual bool EnableProxyAccount {
            get {
                string account = (string)GetValue(RegistryLocation.User, LeafBaseRegistry.VAL_ENABLEPROXYACT);
                if (string.IsNullOrEmpty(account)) {
                    return false;
                }
                try {
                    return bool.Parse(account);
                } catch {
                    return false;
                }
            }
            set {
                SetValue(RegistryLocation.User, LeafBaseRegistry.VAL_ENABLEPROXYACT, value.ToString());
            }
        }

        public virtual string UserProxySettings {
            get {
                return (GetValue(RegistryLocation.User, LeafBaseRegistry.VAL_PROXY) == null) ?
                    string.Empty : (string)GetValue(RegistryLocation.User, LeafBaseRegistry.VAL_PROXY);
            }
            set {
                SetValue(RegistryLocation.User, LeafBaseRegistry.VAL_PROXY, value);
            }
        }

        public virtual string ProxyAccount {
            get {
                return (GetValue(RegistryLocation.User, LeafBaseRegistry.VAL_PROXYACCOUNT) == null) ?
                    string.Empty : (string)GetValue(RegistryLocation.User, LeafBaseRegistry.VAL_PROXYACCOUNT);
            }
            set {
                SetValue(RegistryLocation.User, LeafBaseRegistry.VAL_PROXYACCOUNT, value);
            }
        }

        /// <summary>
        /// Read-only; the stored folder is combined with PathAppendix, e.g. "C:\Program Files"
        /// becomes "C:\Program Files\Leaf CE\bin".
        /// </summary>
        public virtual string InstallDir {
            get {
                return (GetValue(RegistryLocation.Machine, LeafBaseRegistry.VAL_INSTALLDIR) == null)
                    ? string.Empty : Path.Combine((string)GetValue(RegistryLocation.Machine, LeafBaseRegistry.VAL_INSTALLDIR), ApplicationSettings.PathAppendix);
            }
        }

        public virtual string CurrentVersion {
            get {
                return (GetValue(RegistryLocation.Machine, LeafBaseRegistry.VAL_CURRENT_VERSION) == null)
                    ? string.Empty : (string)GetValue(RegistryLocation.Machine, LeafBaseRegistry.VAL_CURRENT_VERSION);
            }
        }

        public virtual string RemObjectURL {
			get {
                // Stored under the default user profile, so one server address is shared by all
                // accounts on the machine.
                string RemObjectURL = (string)GetValue(RegistryLocation.DefUser, LeafBaseRegistry.VAL_SERVURL);
                return (string.IsNullOrEmpty(RemObjectURL)) ? "http://localhost:6888/RallaLix.LeafService" : RemObjectURL;
			}
			set {
				SetValue(RegistryLocation.DefUser, LeafBaseRegistry.VAL_SERVURL, value);
			}
		}

        /// <summary>
        /// In the base class the port is always 0 and writes are ignored; LeafRegistryManager
        /// overrides it with a registry-backed value.
        /// </summary>
        public virtual int RDCServerPort {
            get {
                return 0;
			}
			set {
                // do nothing
			}
		}

        public virtual byte[] RDCServerPswd {
            get {
                return new byte[0];
            }
            set {
                // do nothing
            }
        }

        public virtual bool AutoRun {
            get {
                // The value lives under CurrentVersion\Run for the current user; any non-empty
                // entry counts as enabled, whatever path it holds.
                string AutoRun = GetValue(RegistryLocation.AutoRun, LeafBaseRegistry.SUBKEY_AUTORUN, LeafBaseRegistry.VAL_AUTORUN);
                if (string.IsNullOrEmpty(AutoRun)) {
                    return false;
                } else {
                    return true;
                }
            }
            set {
                if (value) {
                    // Built from InstallDir, so an empty install folder yields a bare "Leaf.exe"
                    // as the startup command.
                    string String1 = Path.Combine(InstallDir, ApplicationSettings.AppName);
                    SetValue(RegistryLocation.AutoRun, LeafBaseRegistry.SUBKEY_AUTORUN, LeafBaseRegistry.VAL_AUTORUN, String1);
                } else {
                    DeleteValue(RegistryLocation.AutoRun, SUBKEY_AUTORUN, VAL_AUTORUN);
                }
            }
        }
    }
}
