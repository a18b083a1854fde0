using System;
using System.Collections;
using System.Xml;

using RallaLix.Model;
using RallaLix.Model.utils;

namespace MivoRia.p2p.Share
{
	/// <summary>
	/// File Share.
	/// </summary>
	public class FileShare : Share, IShareBase
	{
		#region data members
		string       NetId_ = string.Empty;
		private string path_  = string.Empty;
		private bool   access_;
		private bool   available_ = true;
		private string classname = "p2p.Share.FileShare";
		private string data_     = string.Empty;
		#endregion

		#region public methods

		#region constructors
		/// <summary>
		/// Constructs a Fileshare object with default access
		/// </summary>
		public FileShare()
		{		
			// The share type is set here rather than in the base class, which leaves it as 0.
			Type        = (int) RallaLix.Model.ShareType.File;
		}

		/// <summary>
		/// COnstructs a FileShare object with the path
		/// </summary>
		/// <param name="path">value for file path</param>
		public FileShare(string path)
		{			
			Type        = (int) RallaLix.Model.ShareType.File;
			path_       = path;
		}

		/// <summary>
		/// Constructs a FileShare object with specified path and access 
		/// </summary>
		/// <param name="path">value for file path</param>
		/// <param name="access">value for acess</param>
		public FileShare(string path, bool access)
		{	
			Type        = (int) RallaLix.Model.ShareType.File;
			path_       = path;
			access_     = access;
		}
		#endregion

		/// <summary>
		/// Gets the share type
		/// </summary>
		public int ShareType
		{
			get
			{
				return Type;
			}
		}

		/// <summary>
		/// Gets and sets the network id
		/// </summary>
		public string NetId
		{
			get { return NetId_; }
			
			set { NetId_ = value; }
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
			get	{ return path_; }			
			set	{ path_ = value; }
		}


		/// <summary>
		/// Gets and Sets the Access for the share
		/// </summary>
		public bool Access
		{
			get{ return access_; }
			set{ access_ = value; }
		}


		/// <summary>
		/// Gets and sets the availability the folder
		/// </summary>
		public bool Available
		{
			get{ return available_; }				
			set{ available_ = value; }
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
			get { return Alist.GetExtContacts();  }
		}


		/// <summary>
		/// Gets the Data string
		/// </summary>
		public string Data
		{
			get { return data_; }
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
		/// Sets the Data as the xmldata
		/// </summary>
		/// <param name="xmldata">String of Data</param> 
		public void SetData( string xmldata)
		{
			// Empty input leaves the previous data unchanged. Non-empty input must be well-formed
			// XML or LoadXml throws before anything is assigned.
			if(!StringUtils.IsEmpty(xmldata))
			{
				XmlDocument xmldoc = new XmlDocument();
				xmldoc.LoadXml(xmldata);
                data_ = xmldoc.InnerXml;
			}
		}			

		#region xml handling
		/// <summary>
		/// Creates the xml format form the class members.
		/// </summary>
		/// <returns>Xml format of hte members.</returns>
		public override string toShareXml()
		{
			XmlDocument xmlDoc = new XmlDocument();

			// The root element is named ShareType, and child element order here must match the
			// nesting order expected by fromShareXml.
			XmlElement ShareType = xmlDoc.CreateElement("ShareType");

			#region Name
			XmlElement eName = xmlDoc.CreateElement("Name");
			eName.InnerText = Name;
			ShareType.AppendChild(eName);
			#endregion

			#region Type
			XmlElement eType = xmlDoc.CreateElement("Type");
			eType.InnerText = Convert.ToString(Type);
			ShareType.AppendChild(eType);
			#endregion			

			#region Class
			XmlElement eClass = xmlDoc.CreateElement("Class");
			eClass.InnerText = classname;
			ShareType.AppendChild(eClass);
			#endregion

			#region Path
			XmlElement ePath = xmlDoc.CreateElement("Path");
			// A null Path writes an empty element, and it reads back as an empty string.
			ePath.InnerText = Path;
			ShareType.AppendChild(ePath);
			#endregion

			#region Access
			XmlElement eAccess = xmlDoc.CreateElement("Access");
			eAccess.InnerText = Access.ToString();
			ShareType.AppendChild(eAccess);
			#endregion

			#region Available
			XmlElement eAvailable = xmlDoc.CreateElement("Available");
			eAvailable.InnerText = Available.ToString();
			ShareType.AppendChild(eAvailable);
			#endregion


			#region  Network Id
			XmlElement eNetId = xmlDoc.CreateElement("NetworkId");
			eNetId.InnerText = NetId; 
			ShareType.AppendChild(eNetId);
			#endregion

			xmlDoc.AppendChild(ShareType);

			return xmlDoc.OuterXml;	
		}

		/// <summary>
		/// Constructs the Fileshare fields form xml string.
		/// </summary>
		/// <param name="xmlString">Xml string in format.</param>
		public override void fromShareXml(string xmlString)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(xmlString);
			XmlElement root = xmlDoc.DocumentElement;
			XmlNodeList nList;

			// Each field is read only if all the earlier ones were found, so a missing element
			// stops the load and leaves the remaining fields at their current values. Bad Type or
			// boolean text throws a FormatException partway through.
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
		}
		#endregion

		#endregion
	}
}
