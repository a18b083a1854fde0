using System;
using System.Collections;
using System.Xml;

using NorvaLor;
using RallaLix.Model;
using RallaLix.Model.utils;

namespace MivoRia.p2p.Share
{
	/// <summary>
	/// Remote Desktop Share class.
	/// </summary>
	public class RDCShare : Share, IShareBase
	{
		#region data members
		private string netId  = string.Empty;
		private string path   = string.Empty;
		private bool   access;
		private bool   available = true;
		/// <summary>
		/// This class name is written to the XML Class element and replaced by whatever
		/// fromShareXml reads.
		/// </summary>
		private string classname = "p2p.Share.VNCShare";
		private string data     = string.Empty;
		#endregion

		#region public methods

		#region constructors
		/// <summary>
		/// Constructs a RDCShare object with default access
		/// </summary>
		public RDCShare()
		{			
			Type        = (int) RallaLix.Model.ShareType.RDC;
		}

		/// <summary>
		/// Constructs a RDCShare object with the path
		/// </summary>
		/// <param name="path">value for file path</param>
		public RDCShare(string Path)
		{			
			Type        = (int) RallaLix.Model.ShareType.RDC;
			path        = Path;
		}

		/// <summary>
		/// Constructs a RDCShare object with specified path and access 
		/// </summary>
		/// <param name="path">value for file path</param>
		/// <param name="access">value for acess</param>
		public RDCShare(string Path, bool Access)
		{	
			Type        = (int) RallaLix.Model.ShareType.RDC;
			path        = Path;
			access      = Access;
		}
		#endregion

		/// <summary>
		/// Gets the share type
		/// </summary>
		public int ShareType
		{
			get { return Type; }
		}

		/// <summary>
		/// Gets and sets the network id
		/// </summary>
		public string NetId
		{
			get { return netId; }
			set { netId = value; }
		}

		/// <summary>
		/// Gets and sets Alias
		/// </summary>
		public string Alias
		{
			get { return Name; }
			set { Name = value; }
		}

		/// <summary>
		/// Gets and sets Path
		/// </summary>
		public string Path
		{
			get	{return path;}			
			set	{path = value;}
		}

		/// <summary>
		/// Gets and Sets the Access for the share
		/// </summary>
		public bool Access
		{
			get{return access;}			
			set{access = value;}
		}
					
		/// <summary>
		/// Gets and sets the availability the folder
		/// </summary>
		public bool Available
		{
			get{return available;}				
			set{available = value;}
		}

		/// <summary>
		/// Gets the list of access
		/// </summary>
		public ICollection Contacts
		{
			get { return Alist.Accesses; }
		}
		
		/// <summary>
		/// Gets the AccessList
		/// </summary>
		public System.Collections.Hashtable ExtContacts
		{	
			get { return Alist.GetExtContacts(); }
		}

		/// <summary>
		/// Gets the Data string
		/// </summary>
		public string Data
		{
			get { return data; }
		}

		/// <summary>
		/// Gets and sets the class name
		/// </summary>
		public string Classname
		{
			get { return classname; }
			set { classname = value; }
		}

		/// <summary>
		/// Sets the Data as the default data
		/// </summary>
		protected void SetData()
		{
			XmlDocument xmldoc = new XmlDocument();
			XmlElement root = xmldoc.CreateElement("rdc");
			XmlElement ePort = xmldoc.CreateElement("Port");
			// Port and password come from the registry singleton at call time, not from the share
			// XML. The password bytes are Base64-encoded to fit in element text.
			ePort.InnerText = ((LeafBaseRegistry)LeafRegistryManager.Instance).RDCServerPort.ToString();
			root.AppendChild(ePort);			
			XmlElement ePwd = xmldoc.CreateElement("Pswd");
			ePwd.InnerText = Convert.ToBase64String(((LeafBaseRegistry)LeafRegistryManager.Instance).RDCServerPswd);
			root.AppendChild(ePwd);
			xmldoc.AppendChild(root);
			// Builds the default data and stores it through the public overload, which normalises
			// it by parsing it again.
			SetData(xmldoc.InnerXml);
		}

		/// <summary>
		/// Sets the Data as the xmldata
		/// </summary>
		/// <param name="xmldata">String of Data</param>
		public void SetData(string xmldata)
		{
			// Empty input leaves the previous data unchanged. Non-empty input must be well-formed
			// XML or LoadXml throws.
			if(!StringUtils.IsEmpty(xmldata))
			{
				XmlDocument xmldoc = new XmlDocument();
				xmldoc.LoadXml(xmldata);
				data = xmldoc.InnerXml;
			}
		}
	
		#region xml handlers
		/// <summary>
		/// Creates the xml format form the class members.
		/// </summary>
		/// <returns>Xml format of hte members.</returns>
		public override string toShareXml()
		{		
			XmlDocument xmlDoc = new XmlDocument();

			// Uses the empty namespace, which gives the same ShareType element FileShare builds.
			XmlElement ShareType = xmlDoc.CreateElement("","ShareType","");

			XmlElement eName = xmlDoc.CreateElement("Name");
			eName.InnerText = Name;
			ShareType.AppendChild(eName);

			XmlElement eType = xmlDoc.CreateElement("Type");
			eType.InnerText = Convert.ToString(Type);
			ShareType.AppendChild(eType);

			XmlElement eClass = xmlDoc.CreateElement("Class");
			eClass.InnerText = classname;
			ShareType.AppendChild(eClass);

			XmlElement ePath = xmlDoc.CreateElement("Path");
			ePath.InnerText = Path;
			ShareType.AppendChild(ePath);

			XmlElement eAccess = xmlDoc.CreateElement("Access");
			eAccess.InnerText = Access.ToString();
			ShareType.AppendChild(eAccess);

			XmlElement eAvailable = xmlDoc.CreateElement("Available");
			eAvailable.InnerText = Available.ToString();
			ShareType.AppendChild(eAvailable);

			XmlElement eNetId = xmlDoc.CreateElement("NetworkId");
			eNetId.InnerText = NetId;
			ShareType.AppendChild(eNetId);
	
			
			xmlDoc.AppendChild(ShareType);

			return xmlDoc.OuterXml;	
		}

		/// <summary>
		/// Constructs the Fileshare fields form xml string.
		/// </summary>
		/// <param name="xmlString">Xml string in format.</param>
		public override void fromShareXml(string xmlString)
		{
			// Create the new Document
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(xmlString);
			XmlElement root = xmlDoc.DocumentElement;
			XmlNodeList nList;

			// Each field is read only if all the earlier ones were found, so a missing element
			// stops the load and leaves the remaining fields unchanged. Bad Type or boolean text
			// throws a FormatException.
			if((nList = root.GetElementsByTagName("Name")).Count > 0)
			{
				Name = nList[0].InnerText;
				if((nList = root.GetElementsByTagName("Type")).Count > 0)
				{
					Type = Convert.ToInt32(nList[0].InnerText);
					if((nList = root.GetElementsByTagName("Class")).Count > 0)
					{
						classname = nList[0].InnerText;
						if((nList = root.GetElementsByTagName("Path")).Count > 0)
						{
							Path = nList[0].InnerText;
							if((nList = root.GetElementsByTagName("Access")).Count > 0)
							{
								Access = bool.Parse(nList[0].InnerText);										
								if((nList = root.GetElementsByTagName("Available")).Count > 0)
								{
									Available = bool.Parse(nList[0].InnerText);
									if((nList = root.GetElementsByTagName("NetworkId")).Count > 0)
									{
										NetId = nList[0].InnerText;
									}
								}							
							}
						}
					}
				}
			}
			// Runs whatever fields were found, so Data always reflects the current registry port
			// and password after loading and never the loaded XML.
			SetData();
		}
		#endregion

		#endregion
	}
}
