/*
 * Parses a flat StringCollection of lines prefixed "Name:", "Value:" and "Type:" into P2PSetting
 * objects. The constructor walks the lines with an index. Each Name line consumes a triple, a
 * stray Value or Type line records an error message, and any other line is skipped. The parsed
 * list and the last error are exposed read-only, and Dispose empties the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace RallaLix.Model.utils {
    public class P2PConfigSettings : IDisposable {
        protected List<P2PSetting> p2psettings = new List<P2PSetting>();

        protected string error = string.Empty;

        public P2PConfigSettings(StringCollection strs) {
            var i = 0;
            while (i < strs.Count) {
                if (strs[i].Contains("Name:")) {
                    // Takes the next two lines as Value and Type without checking their prefixes,
                    // so every Name line needs at least two lines after it. Example: "Name: port",
                    // "Value: 80", "Type: 1" gives P2PSetting("port", "80", "1").
                    p2psettings.Add(new P2PSetting(strs[i].Replace("Name:", "").Trim(), strs[i + 1].Replace("Value:", "").Trim(), strs[i + 2].Replace("Type:", "").Trim()));
                    i += 3;
                } else if (strs[i].Contains("Value:")) {
                    // A Value line without a Name before it skips itself and the line after it.
                    // The error field keeps only the message from the last such line.
                    i += 2;
                    error = NorvaLor.Properties.Settings.Default.P2P_CONFIG_ERROR;
                } else if (strs[i].Contains("Type:")) {
                    i += 1;
                    error = NorvaLor.Properties.Settings.Default.P2P_CONFIG_ERROR;
                } else {
                    i++;
                }
            }
        }

        public List<P2PSetting> P2PSettings {
            get { return p2psettings; }
        }

        public string Error {
            get { return error; }
        }

        #region IDisposable Membres

        public void Dispose() {
            p2psettings.Clear();
        }

        #endregion
    }

    public class P2PSetting {
        private string _name = string.Empty;

        private object _value = string.Empty;

        private int _type = -1;

        /// <summary>
        /// Value is stored as the trimmed string; ValueType is converted with Convert.ToInt32, so
        /// "1" gives 1, an empty type keeps -1, and non-numeric text throws.
        /// </summary>
        public P2PSetting(string Name, object Value, string ValueType) {
            _name = Name;
            _value = Value;
            if (!StringUtils.IsEmpty(ValueType)) {
                _type = Convert.ToInt32(ValueType);
            }
        }

        public string Name {
            get { return _name; }
        }

        public object Value {
            get { return _value; }
        }

        public int Type {
            get { return _type; }
        }
    }
}
