using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

using AddIn.Leaf.Explorer.Extension.Import;

namespace AddIn.Leaf.Explorer.Extension
{
    /// <summary>
    /// Base of an Explorer column handler: the IColumnProvider members, and the approval
    /// Explorer asks of every shell extension before it loads one.
    /// </summary>
    [ComVisible(true)]
    public abstract class ColumnProvider : IColumnProvider
    {
        private const string ApprovedKey = @"Software\Microsoft\Windows\CurrentVersion\Shell Extensions\Approved";

        public abstract int Initialize(LPCSHCOLUMNINIT psci);

        public abstract int GetColumnInfo(int dwIndex, out SHCOLUMNINFO psci);

        public abstract int GetItemData(LPCSHCOLUMNID pscid, LPCSHCOLUMNDATA pscd, out object pvarData);

        /// <summary>
        /// Lists the class among the approved shell extensions (value "{CLSID}" = class name).
        /// </summary>
        protected static void Register(Type t)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ApprovedKey))
                key.SetValue("{" + t.GUID.ToString() + "}", t.FullName);
        }

        protected static void UnRegister(Type t)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ApprovedKey, true))
                if (key != null)
                    key.DeleteValue("{" + t.GUID.ToString() + "}", false);
        }
    }
}
