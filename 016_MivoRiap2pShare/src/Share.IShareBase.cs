using System.Collections;

using RallaLix.Model;

namespace MivoRia.p2p.Share
{
	/// <summary>
	/// Share as an IShareBase. Each share class (FileShare, XboxShare, WindowsMediaShare, RDCShare)
	/// lists IShareBase again and holds the network id, path, access, availability and data itself;
	/// code that holds a Share reaches them through the interface.
	/// </summary>
	public abstract partial class Share : IShareBase
	{
		public string NetId
		{
			get { return ((IShareBase)this).NetId; }
			set { ((IShareBase)this).NetId = value; }
		}

		public string Path
		{
			get { return ((IShareBase)this).Path; }
			set { ((IShareBase)this).Path = value; }
		}

		public bool Access
		{
			get { return ((IShareBase)this).Access; }
			set { ((IShareBase)this).Access = value; }
		}

		public void SetData(string data)
		{
			((IShareBase)this).SetData(data);
		}

		bool IShareBase.Available
		{
			get { return ((IShareBase)this).Available; }
			set { ((IShareBase)this).Available = value; }
		}

		string IShareBase.Data
		{
			get { return ((IShareBase)this).Data; }
		}

		int IShareBase.ShareType
		{
			get { return Type; }
		}

		string IShareBase.Alias
		{
			get { return Name; }
			set { Name = value; }
		}

		ICollection IShareBase.Contacts
		{
			get { return Alist.Accesses; }
		}

		Hashtable IShareBase.ExtContacts
		{
			get { return Alist.GetExtContacts(); }
		}
	}
}
