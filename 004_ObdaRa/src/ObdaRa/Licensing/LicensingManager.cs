using System;

namespace ObdaRa.Licensing
{
    /// <summary>
    /// A licence key as entered and the licence server's verdict on it.
    /// </summary>
    public class Licensing
    {
        public Licensing(bool isMain, string key, int id)
        {
            IsMain = isMain;
            Key = key;
            Id = id;
        }

        public bool IsMain { get; private set; }
        public string Key { get; private set; }
        public int Id { get; private set; }
        public bool IsValid { get; internal set; }
    }

    /// <summary>
    /// Holds the current licence and verifies keys with the licence server. Verify is the task
    /// LicensingForm runs.
    /// </summary>
    public class LicensingManager : ILicensingManager
    {
        private readonly ILicensingService service;

        public LicensingManager(ILicensingService service)
        {
            this.service = service;
        }

        public Licensing CurrentLicensing { get; private set; }

        /// <summary>
        /// Checks the key of the form's ParamContainer (a trial when CreateTrial is set) and
        /// returns the container, whose LicContainer now holds the result.
        /// </summary>
        public object Verify(object data)
        {
            ParamContainer param = (ParamContainer)data;
            CurrentLicensing = new Licensing(!param.CreateTrial, param.InPutKey, param.InPutId);
            UpdateData();
            return param;
        }

        /// <summary>
        /// Asks the licence server again whether the current licence holds.
        /// </summary>
        public void UpdateData()
        {
            if (CurrentLicensing != null)
                CurrentLicensing.IsValid = service.VerifyKey(CurrentLicensing.IsMain, CurrentLicensing.Key, CurrentLicensing.Id);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// What LicensingForm shows and what it hands to its task.
    /// </summary>
    public class ParamContainer
    {
        public ParamContainer(LicensingManager licContainer, string message, bool onlyMain)
        {
            LicContainer = licContainer;
            Message = message;
            OnlyMain = onlyMain;
        }

        public LicensingManager LicContainer { get; private set; }
        public string Message { get; private set; }
        public bool OnlyMain { get; private set; }
        public bool CreateTrial { get; set; }
        public string InPutKey { get; set; }
        public int InPutId { get; set; }
    }
}

namespace ObdaRa.Licensing
{
    /// <summary>
    /// Hands a task's result back to the window's thread.
    /// </summary>
    public delegate void ResultDelegate(object result);
}
