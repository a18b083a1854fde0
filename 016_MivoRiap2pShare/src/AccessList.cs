using System;
using System.Collections;

using System.Xml;


namespace MivoRia.p2p.Share
{
	/// <summary>
	/// Maintains a list of accesses for a object.
	/// </summary>
	public class AccessList
	{
		/// <summary>
		/// Access list
		/// </summary>
		private Hashtable accesses = new Hashtable();

		public AccessList()
		{
		}


		#region public methods
		/// <summary>
		/// Collection of accesses.
		/// </summary>
		public ICollection Accesses
		{
			// Only the keys are exposed, so callers see the allowed names without any stored state
			// values. The collection is a live view, so changing the list while enumerating it
			// throws.
			get	{return (ICollection) accesses.Keys;}
		}

		/// <summary>
		/// Adds access.
		/// </summary>
		/// <param name="Value"></param>
		public void Add(object Key, object Value)
		{
			// Hashtable.Add throws on a duplicate key and on a null key; use SetValue to overwrite
			// an existing entry.
			accesses.Add(Key,Value);
		}

		/// <summary>
		/// Adds access.
		/// </summary>
		/// <param name="Key">Value</param>
		public void Add(object Key)
		{
			// A null value marks an entry with no state; toXmlExt writes it as an empty State
			// element.
			accesses.Add(Key, null);
		}

		/// <summary>
		/// Removes the specified access.
		/// </summary>
		/// <param name="Key">Value to remove.</param>
		public void Remove(object Key)
		{
			accesses.Remove(Key);
		}

		/// <summary>
		/// Gets a value of specified key.
		/// </summary>
		/// <param name="Key">Key of the value.</param>
		/// <returns>The value.</returns>
		public Object GetValue(object Key)
		{
			// Returns null both for a missing key and for a key stored with no value; use Contains
			// to tell the two apart.
			return accesses[Key];
		}

		/// <summary>
		/// Sets value for specified key.
		/// </summary>
		/// <param name="Key">Key of the value.</param>
		/// <param name="Value">Value to set.</param>
		public void SetValue(object Key, object Value)
		{
			accesses[Key] = Value;
		}

		/// <summary>
		/// Checks that key is existing or not.
		/// </summary>
		/// <param name="key">The key, whose existenc is to be checked.</param>
		/// <returns>True if key exist.</returns>
		public bool Contains(Object Key)
		{
			return accesses.ContainsKey(Key);
		}


		/// <summary>
		/// Gets Access List
		/// </summary>
		/// <returns></returns>
		public Hashtable GetExtContacts()
		{	
			// Returns the live table rather than a copy, so changes made by the caller alter this
			// list directly.
			return accesses;
		}

		/// <summary>
		/// removes the element
		/// </summary>
		/// <returns></returns>
		public void Clear()
		{
			accesses.Clear();
		}
		/// <summary>
		/// Destroys the object's
		/// </summary>		
		public void Destroy()
		{
			Clear();
		}

		#endregion

		#region xml handlers

		/// <summary>
		/// Constructs the list of accesses form teh xml.
		/// </summary>
		/// <param name="xmlstring">Xml string</param>
		public void fromXml(string xmlstring)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(xmlstring);
			// Every Allow element anywhere in the document is read, whatever its depth or parent.
			XmlNodeList Members = xmlDoc.GetElementsByTagName("Allow");

			string iValue = String.Empty;

			for(int i = 0; i<Members.Count; i++)
			{
				iValue = Members[i].InnerText;
				// Repeated names in the input are skipped, so loading the same XML twice adds
				// nothing new; the entries already in the list are kept.
				if(!accesses.ContainsKey(iValue))
					accesses.Add(iValue, null);
			}
		}


		/// <summary>
		/// Construts the xml format of the list.
		/// </summary>
		/// <returns>Xml string.</returns>
		public string toXml()
		{
			string xmlstring = String.Empty;

			XmlDocument xmlDoc = new XmlDocument();
			XmlNode docNode = xmlDoc.CreateNode(XmlNodeType.XmlDeclaration,"","");
			xmlDoc.AppendChild(docNode);

			XmlElement AccessList = xmlDoc.CreateElement("Access");

			XmlElement eMemberName;

			// Only the keys are written, and every key must be a string or the cast in this loop
			// throws. Values are dropped, so a round trip through fromXml leaves every value null.
			foreach(string sValue in accesses.Keys)
			{
				eMemberName = xmlDoc.CreateElement("Allow");
				eMemberName.InnerText = sValue;
				AccessList.AppendChild(eMemberName);
			}

			xmlDoc.AppendChild(AccessList);
			xmlstring = xmlDoc.OuterXml;
			return xmlstring;
		}

		
		/// <summary>
		/// Constructs the hashtable from xml format.
		/// </summary>
		/// <param name="xmlstring">Xml string</param>
		public void fromXmlExt(string xmlstring)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(xmlstring);
			XmlNodeList Members = xmlDoc.GetElementsByTagName("Allow");

			foreach ( XmlNode iNode in Members )
			{
				string NickName = string.Empty;
				object Flag = null;

				foreach ( XmlNode jNode in iNode.ChildNodes )
				{
					if ( jNode.Name == "Member" )
					{
						NickName = jNode.InnerText;
					}

					if ( jNode.Name == "State" && jNode.InnerText != String.Empty)
					{
						Flag = jNode.InnerText;
					}
				}

				// Add throws on a repeated Member name. An Allow with no Member is stored under
				// the empty string, and a missing or empty State is stored as null.
				accesses.Add(NickName, Flag);
			}
		}



		/// <summary>
		/// Construts the xml format of the list.
		/// </summary>
		/// <returns>Xml string.</returns>
		public string toXmlExt()
		{
			string xmlstring = String.Empty;

			XmlDocument xmlDoc = new XmlDocument();
			XmlNode docNode = xmlDoc.CreateNode(XmlNodeType.XmlDeclaration,"","");
			xmlDoc.AppendChild(docNode);

			XmlElement AccessList = xmlDoc.CreateElement("Access");

			XmlElement eAllow, eMemberName, eFlagNode;

			foreach ( DictionaryEntry dict in accesses )
			{
				eAllow = xmlDoc.CreateElement("Allow");

				eMemberName = xmlDoc.CreateElement("Member");
				// The cast throws if a key added through Add is not a string.
				eMemberName.InnerText = (string)dict.Key;				
				eAllow.AppendChild(eMemberName);

				eFlagNode = xmlDoc.CreateElement("State");
				if ( dict.Value != null )
				{
					eFlagNode.InnerText = dict.Value.ToString();
				}
				else
				{
					// A null value gives an empty State element, which fromXmlExt reads back as
					// null.
					eFlagNode.InnerText = null;
				}

				eAllow.AppendChild(eFlagNode);

				AccessList.AppendChild(eAllow);
			}

			xmlDoc.AppendChild(AccessList);
			xmlstring = xmlDoc.OuterXml;

			return xmlstring;
		}

		#endregion
	}//class end
}
