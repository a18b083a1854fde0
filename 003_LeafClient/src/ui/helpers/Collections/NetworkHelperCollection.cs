/*
 * Stores NetworkHelper entries with an optional duplicate guard, lookups by network ID or name,
 * and text and name-array exports. Add, both AddRange overloads and Insert pass through the guard.
 * When duplicates are disallowed, the guard drops an item already found in the underlying _Items
 * list without any error. The ID-based IndexOf treats two helpers with the same ID as the same
 * network.
 */
using System.Collections.Generic;
using RallaLix.Model.Collection;
using RallaLix.Model;
using System.Text;
using System;


namespace LeafClient.ui.helpers.Collections
{
    [Serializable]
    public class NetworkHelperCollection : BaseCollection<NetworkHelper>
    {
        /// <summary>
        /// True from the parameterless constructor; only the bool constructor can turn the guard
        /// on.
        /// </summary>
        private bool _AllowDuplicates;

        public NetworkHelperCollection() : base()
        {
            _AllowDuplicates = true;
        }

        public NetworkHelperCollection(bool isAllowDuplicates) : base()
        {
            _AllowDuplicates = isAllowDuplicates;
        }

        /// <summary>
        /// A rejected duplicate is dropped silently, so the caller cannot tell from the call
        /// whether it was stored.
        /// </summary>
        public override void Add(NetworkHelper obj)
        {
            if (!_AllowDuplicates && _Items.IndexOf(obj) != -1)
            {
                return;
            }
            base.Add(obj);
        }

        /// <summary>
        /// Routes each item through Add rather than a base range add, so the duplicate guard
        /// applies to every element.
        /// </summary>
        public override void AddRange(ICollection<NetworkHelper> collection)
        {
            foreach (NetworkHelper obj in collection)
            {
                Add(obj);
            }
        }

        public void AddRange(NetworkHelper[] obj)
        {
            for (int i = 0; i < obj.Length; i++)
            {
                Add(obj[i]);
            }
        }

        public override void Insert(int index, NetworkHelper obj)
        {
            if (!_AllowDuplicates && _Items.IndexOf(obj) != -1)
            {
                return;
            }
            base.Insert(index, obj);
        }

        public int IndexOf(string Id)
        {
            int i = 0;
            foreach (NetworkHelper net in this)
            {
                if (net.ID.Equals(Id))
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        /// <summary>
        /// Compares by ID, not by reference: a different object with a stored ID returns the stored
        /// entry's position.
        /// </summary>
        public int IndexOf(NetworkHelper obj)
        {
            int i = 0;
            string id = obj.ID;
            foreach (NetworkHelper net in this)
            {
                if (net.ID.Equals(id))
                {
                    return i;
                }
                i++;
            }
            return -1;
        }	// end IndexOf

        public int Count(StateMember stMem)
        {
            int i = 0;
            foreach (NetworkHelper net in this)
            {
                if (net.CurrentState == stMem)
                {
                    i++;
                }
            }
            return i;
        }	// Count(StateMember stMem)

        /// <summary>
        /// An int goes to the base positional lookup, and a string is compared with each ID. Any
        /// other type, or a string with no match, returns null.
        /// </summary>
        public override NetworkHelper GetItem(object index)
        {
            if (index is int)
            {
                return base.GetItem(index);
            }

            if (index is string)
            {
                foreach (NetworkHelper net in this)
                {
                    if (net.ID == index.ToString())
                    {
                        return net;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first network whose Name matches, typed as object, or null.
        /// </summary>
        public object GetItemByName(string name)
        {
            foreach (NetworkHelper net in this)
            {
                if (net.Name == name)
                {
                    return net;
                }
            }
            return null;
        }

        /// <summary>
        /// Writes each entry as [ID:Name] plus a comma, then trims the last comma. Networks 1/A and
        /// 2/B give "[1:A],[2:B]"; an empty collection gives "".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (NetworkHelper node in this)
            {
                sb.Append("[");
                sb.Append(node.ID);
                sb.Append(":");
                sb.Append(node.Name);
                sb.Append("]");
                sb.Append(",");
            }

            if (sb.Length > 1)
            {
                sb.Length -= 1;
            }

            return sb.ToString();
        }


        /// <summary>
        /// Returns an array with the Network names in it.
        /// </summary>
        /// <returns>String[]</returns>
        public string[] ToArray()
        {
            List<string> arr = new List<string>();
            foreach (NetworkHelper net in this)
            {
                arr.Add(net.Name);
            }
            return arr.ToArray();
        }

        /// <summary>
        /// Returns an array with the Network names in it.
        /// </summary>
        /// <param name="visible">only items with visible = visible</param>
        /// <returns>String[]</returns>
        public string[] ToArray(bool visible)
        {
            List<string> arr = new List<string>();
            foreach (NetworkHelper net in this)
            {
                if (visible == (net.Visible))
                {
                    arr.Add(net.Name);
                }
            }
            return arr.ToArray();
        }
    }
}
