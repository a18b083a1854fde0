using System;
using System.Collections;
using System.Collections.Generic;

namespace RallaLix.Model.Collection
{
    public class ElementAdded<T> : EventArgs
    {
        public T Element;
    }

    public class ElementInserted<T> : EventArgs
    {
        public T Element;
        public int Index;
    }

    public class ElementRemoved<T> : EventArgs
    {
        public T Element;
    }

    /// <summary>
    /// A list the typed collections of the tree derive from.
    /// </summary>
    [Serializable]
    public class BaseCollection<T> : ICollection<T>
    {
        /// <summary>
        /// Subclasses read and change this list directly, which goes past the virtual Add and
        /// Insert.
        /// </summary>
        protected List<T> _Items = new List<T>();

        public BaseCollection()
        {
        }

        public virtual void Add(T obj)
        {
            _Items.Add(obj);
        }

        /// <summary>
        /// Goes through Add, so an override such as ShareCollection's duplicate check applies to
        /// every item.
        /// </summary>
        public virtual void AddRange(ICollection<T> collection)
        {
            foreach (T obj in collection)
                Add(obj);
        }

        public virtual void Insert(int index, T obj)
        {
            _Items.Insert(index, obj);
        }

        /// <summary>
        /// The index must be a boxed int; any other type fails the cast.
        /// </summary>
        public virtual T GetItem(object index)
        {
            return _Items[(int)index];
        }

        /// <summary>
        /// Removes only the first equal item.
        /// </summary>
        public virtual bool Remove(T obj)
        {
            return _Items.Remove(obj);
        }

        public void RemoveAt(int index)
        {
            _Items.RemoveAt(index);
        }

        public void Clear()
        {
            _Items.Clear();
        }

        public bool Contains(T obj)
        {
            return _Items.Contains(obj);
        }

        public int IndexOf(T obj)
        {
            return _Items.IndexOf(obj);
        }

        public void CopyTo(T[] array, int index)
        {
            _Items.CopyTo(array, index);
        }

        public int Count
        {
            get { return _Items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return ((ICollection)_Items).SyncRoot; }
        }

        /// <summary>
        /// Get only; the list changes only through the methods above.
        /// </summary>
        public T this[int index]
        {
            get { return _Items[index]; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _Items.GetEnumerator();
        }
    }

    /// <summary>
    /// The members of a network.
    /// </summary>
    [Serializable]
    public class ContactCollection : BaseCollection<IContactBase>
    {
        public IContactBase GetObjectById(string userId)
        {
            // The string argument selects IndexOf(string), which matches by UserID, not the
            // inherited IndexOf(IContactBase).
            int i = IndexOf(userId);
            return i == -1 ? null : _Items[i];
        }

        public IContactBase GetObjectByIP(string ip)
        {
            // The first contact with that IP, or null when none has it.
            return _Items.Find(c => c.IP == ip);
        }

        public int IndexOf(string userId)
        {
            return _Items.FindIndex(c => c.UserID == userId);
        }
    }

    /// <summary>
    /// Networks that the holder may look at but not change.
    /// </summary>
    public class ReadOnlyNetworkCollection : IEnumerable<INetworkBase>
    {
        /// <summary>
        /// Protected so that NetworkCollection can change the list while this type offers only
        /// reading.
        /// </summary>
        protected BaseCollection<INetworkBase> _Items = new BaseCollection<INetworkBase>();

        public ReadOnlyNetworkCollection()
        {
        }

        public INetworkBase GetObjectById(string netId)
        {
            int i = IndexOf(netId);
            return i == -1 ? null : _Items[i];
        }

        public int IndexOf(string netId)
        {
            // Linear search: the first network with a matching NetID wins, and -1 means none
            // matched.
            for (int i = 0; i < _Items.Count; i++)
                if (_Items[i].NetID == netId)
                    return i;
            return -1;
        }

        public INetworkBase this[int index]
        {
            get { return _Items[index]; }
        }

        public int Count
        {
            get { return _Items.Count; }
        }

        public IEnumerator<INetworkBase> GetEnumerator()
        {
            return _Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _Items.GetEnumerator();
        }
    }

    public class NetworkCollection : ReadOnlyNetworkCollection
    {
        public void Add(INetworkBase network)
        {
            _Items.Add(network);
        }

        public void Remove(INetworkBase network)
        {
            // Removes the first equal entry; whether one was found is not reported.
            _Items.Remove(network);
        }

        public void Clear()
        {
            _Items.Clear();
        }

        public object SyncRoot
        {
            get { return _Items.SyncRoot; }
        }
    }

    /// <summary>
    /// Shares (IShareBase). Without duplicates, adding a share already held does nothing.
    /// </summary>
    [Serializable]
    public class ShareCollection : BaseCollection<IShareBase>
    {
        /// <summary>
        /// True by default, so the parameterless constructor keeps every share.
        /// </summary>
        protected bool _AllowDuplicates = true;

        public ShareCollection()
        {
        }

        public ShareCollection(bool isAllowDuplicates)
        {
            _AllowDuplicates = isAllowDuplicates;
        }

        public override void Add(IShareBase obj)
        {
            // Contains compares with the items' Equals. Only Add and AddRange check; Insert adds
            // as given.
            if (!_AllowDuplicates && _Items.Contains(obj))
                return;
            base.Add(obj);
        }
    }
}
