/*
 * Holds a changed flag and the time of the change, logging each assignment through
 * Configuration.Instance.ToConsole before storing it.
 */
using System;

namespace RallaLix.Model.utils {
    public class PowerManager {
        protected bool isChanged;
        public bool IsChanged {
            get { return isChanged; }
            set {
                Configuration.Instance.ToConsole("PowerManager.IsChanged = {0}", value.ToString());
                isChanged = value;
            }
        }
        public DateTime ChangedTime {
            get { return changedTime; }
            set {
                Configuration.Instance.ToConsole("PowerManager.ChangedTime = {0}", value.ToString());
                changedTime = value;
            }
        }
        /// <summary>
        /// Starts at the moment the instance is created; this default bypasses the setter, so it is
        /// not logged.
        /// </summary>
        protected DateTime changedTime = DateTime.Now;
        public PowerManager() {
        }
    }
}
