/*
 * Declares a service contract that supplies a date and verifies keys, plus a disposable manager
 * that updates data.
 */
using System;
using ObdaRa;
using ObdaRa.Utils;

namespace ObdaRa.Licensing
{
    public interface ILicensingService
    {
        DateTime GetDate();
        /// <summary>
        /// The key is checked against a numeric id, and the flag chooses the main check or the
        /// other one.
        /// </summary>
        bool VerifyKey(bool isMain, string key, int id);
    }

    public enum LicType
    {
        Main,
        Trial
    }
    public interface ILicensingManager : IDisposable
    {
        void UpdateData();
    }
}
