using System;
using System.Xml;
using RallaLix.Model;

using RallaLix.Model.utils;

namespace MivoRia.p2p.Share
{
	/// <summary>
	/// Parent class for all shares.
	/// </summary>

	public abstract partial class Share
	{
		#region data members

		/// <summary>
		/// Subclasses set this from RallaLix.Model.ShareType in their constructors.
		/// </summary>
		private int type = 0;
		private string name = string.Empty;
		private bool  populated = false;
		private AccessList alist;

		#endregion

		/// <summary>
		/// Member function to be overloaded by the extender classes to set Share specific fields.
		/// </summary>
		/// <param name="xml">data string</param>
		public abstract void fromShareXml(string  xml);

		/// <summary>
		/// Member function to be overloaded by the extender classes to form a xml string from its specific fields.
		/// </summary>
		/// <returns>The xml string.</returns>
		public abstract string  toShareXml();



		#region Constructors & Destructors
		/// <summary>
		/// Every share starts with an empty access list, so Alist is never null unless a caller
		/// assigns null.
		/// </summary>
		public Share()
		{
			alist = new AccessList(); 
		}
		#endregion

		#region public methods

		/// <summary>
		/// Gets and sets the Access list.
		/// </summary>
		public AccessList Alist
		{
			get
			{ return alist; }

			set
			{ alist = value; }
		}

		/// <summary>
		/// Gets and sets the Shares name.
		/// </summary>
		public string Name
		{
			get
			{ return name; }

			set
			{ name = value; }
		}

		/// <summary>
		/// Gets and sets the Shares type.
		/// </summary>
		public int Type
		{
			get { return type; }

			set { type = value; }
		}
		
		/// <summary>
		/// Gets and sets the true if the share object has been populated.
		/// </summary>
		private bool Populated
		{
			get { return populated; }

			set { populated = value; }
		}

		#endregion

		#region xml handling methods

		/// <summary>
		/// Contructs the xml format from the object.
		/// </summary>
		/// <returns>The xml representation of the object.</returns>
		public string toXml()
		{
			string xmlString = string.Empty;

			XmlDocument xmlDoc = new System.Xml.XmlDocument();
			XmlNode docNode = xmlDoc.CreateNode(XmlNodeType.XmlDeclaration,"","");
			xmlDoc.AppendChild(docNode);


			XmlElement Share = xmlDoc.CreateElement("Share");
			Share.SetAttribute("Name", name);
			Share.SetAttribute("Type", type.ToString());
			
			// The subclass XML is stored as a text node, so it is escaped inside Share rather than
			// nested as elements, and fromXml reads it back through InnerText.
			XmlText sText = xmlDoc.CreateTextNode(toShareXml());
			Share.AppendChild(sText);

			xmlDoc.AppendChild(Share);
				

			xmlString = xmlDoc.OuterXml;
			return xmlString;		
		}

		/// <summary>
		/// Constructs the object from passed xml string.
		/// </summary>
		/// <param name="xmlString">Xml string.</param>
		public void fromXml(string xmlString)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(xmlString);
			XmlNodeList nList = xmlDoc.GetElementsByTagName("Share");
			if(nList.Count>0)
			{
				 XmlAttributeCollection nodeCol = nList[0].Attributes;
				// Name and Type must be the first two attributes in that order; otherwise the
				// share XML is ignored without any error. Only the subclass fields are loaded
				// here, since fromShareXml sets Name and Type itself.
				if(nodeCol.Count>1 && nodeCol[0].Name.Equals("Name") && nodeCol[1].Name.Equals("Type") )
				{
					fromShareXml(nList[0].InnerText) ;

				}
			}
		}

		#endregion

		#region overrides

		/// <summary>
		/// Overrides the Equals. It ignores the Populate status of  the object while comparing.
		/// </summary>
		/// <param name="shareobject">Object to compare.</param>
		/// <returns>True if the two shares matches.</returns>
		public override bool Equals(object obj)
		{
			bool bRet = false;

			// A null argument throws here instead of returning false. Shares of different
			// subclasses never compare equal.
			if(obj.GetType() != this.GetType())
			{
				bRet = false;
			}
			else
			{
				Share refShare = (Share)obj;
				// Name, Type and network are compared. GetHashCode is not overridden, so equal shares
				// can hash differently when used as keys.
				if(refShare.Name.Equals(Name) && refShare.Type == Type && refShare.NetId == NetId)
				{
					 bRet = true;
				}
			}

			return bRet;
		}

		#endregion

		/// <summary>
		/// Destroy the Share objects.
		/// </summary>
		public void Destroy()
		{
			alist.Destroy();
		}		
	}
}
