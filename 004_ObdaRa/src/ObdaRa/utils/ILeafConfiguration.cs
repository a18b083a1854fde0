/*
 * Extends the configuration contract with a free-version check and launchers for processes and
 * browsers.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using LeafModelBase.utils.UI;
using ObdaRa.Utils;
using ObdaRa.Licensing;
using Microsoft.Win32;

namespace ObdaRa.Utils
{
    #region LeafConfiguration Interface and Class
    public interface ILeafConfiguration : IConfiguration, IDisposable
    {
        bool IsFreeVersion();
        /// <summary>
        /// Each launcher returns a success flag and passes details back through the out message.
        /// </summary>
        bool StartProcess(string uri, out string message);
        bool StartProcess(ProcessStartInfo info, out string message);
        bool StartExplorer(string uri, out string message);
        bool StartIExplorer(string uri, out string message);
    }
    #endregion
}
