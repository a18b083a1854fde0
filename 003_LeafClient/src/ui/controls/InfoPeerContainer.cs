/*
 * Keeps per-user peer settings parsed from XML in a list. Add reads the first Port element and the
 * first base64 Pswd element, passing the decoded bytes to VncAuth.DecryptPasswordFromBytes. It
 * stores an InfoPeer after dropping any earlier entry with that user id. Lookup and removal scan
 * the list in order, and disposal only empties it.
 */
using System;
using System.Collections;
using System.Xml;
using Leaf.RD.Security;
using System.Windows.Forms;

namespace LeafClient.ui.controls
{
	public class InfoPeerContainer: IDisposable
	{
		protected ArrayList cList = new ArrayList();

		public InfoPeerContainer()
		{
		}

		~InfoPeerContainer()
		{
			this.Dispose();
		}

		public int Add(string userId, string xmldata)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xmldata);
			int port = 0;
			string password = String.Empty;

			// Replacing an existing entry keeps user ids unique, so GetItem's first match is the
			// current entry.
			if (this.GetItem(userId) != null)
			{
				this.Remove(userId);
			}

			XmlNodeList list = doc.GetElementsByTagName("Port");
			if (list.Count > 0)
			{
				// Without a Port element the port stays 0. Non-numeric text makes Convert throw
				// before anything is added.
				port = Convert.ToInt32(list[0].InnerText);
			}

			list = doc.GetElementsByTagName("Pswd");
			if (list.Count > 0)
			{
				password = VncAuth.DecryptPasswordFromBytes(Convert.FromBase64String(list[0].InnerText));
			}

			// The result is the new entry's index in the list.
			return this.cList.Add(new InfoPeer(userId, password,port));;
		}

		public void Remove(string userId)
		{
			int index = -1;
			// The loop keeps the last matching index, so only that entry is removed.
			for (int i = 0; i < this.cList.Count; i ++)
			{
				if ((this.cList[i] as InfoPeer).UserId == userId)
				{
					index = i;
				}
			}

			if (index > -1)
			{
				this.cList.RemoveAt(index);
			}
		}

		public void Clear()
		{
			this.cList.Clear();
		}

		public InfoPeer GetItem(string userId)
		{
			foreach (InfoPeer obj in this.cList)
			{
				if (obj.UserId == userId)
				{
					return obj;
				}
			}

			return null;
		}

		#region IDisposable Members

		public void Dispose()
		{			
			this.Clear();
		}

		#endregion

		/// <summary>
		/// Container for the peer infomation.
		/// </summary>
		public class InfoPeer
		{
			public int Port = 0;
			public string UserId = String.Empty;
			public string Password = String.Empty;

			public InfoPeer(string userId, string password, int port)
			{
				this.UserId = userId;
				this.Password = password;
				this.Port = port;
			}
		}

	}
}
