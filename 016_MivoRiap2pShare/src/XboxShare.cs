/*
 * Same layout as WindowsMediaShare, but with type 2 and its own default class name: a path, access
 * flag, availability flag and network id on top of the Share base, with Name exposed as Alias and
 * the base's Alist as contacts. toShareXml and fromShareXml round-trip the seven values through a
 * declaration-free ShareType element. Reading follows a fixed order and stops at the first absent
 * element, so the fields after it are left as they were. SetData stores a reparsed copy of an XML
 * string, returned by Data.
 */
using System;
using System.Net.Sockets;
using System.IO;
using System.Collections;
using System.Xml;

using MivoRia.p2p;
using MivoRia.p2p.Share;
using RallaLix.Model;
using RallaLix.Model.utils;

namespace MivoRia.p2p.Share
{
    public class XboxShare : Share, IShareBase
    {
        private string NetId_ = String.Empty;
        /// <summary>
        /// Access defaults to false and Available to true until set by a constructor, a property or
        /// fromShareXml.
        /// </summary>
        private bool access_ = false;
        private string path_ = String.Empty;
        private bool available_ = true;
        /// <summary>
        /// Default value of the Class element; fromShareXml overwrites it with the text it reads.
        /// </summary>
        private string classname = "p2p.Share.XboxShare";
        private string data_ = String.Empty;

        public XboxShare() : base()
        {
            // 2 is what this class writes as its Type; WindowsMediaShare writes 3.
            this.Type = 2;
        }

        public XboxShare(string path)
            : base()
        {
            this.Type = 2;
            this.path_ = path;
        }

        public XboxShare(string path, bool access)
            : base()
        {
            this.Type = 2;
            this.path_ = path;
            this.access_ = access;
        }

        /// <summary>
        /// Reflects the base Type, so after fromShareXml it is the number read from the XML, not
        /// necessarily 2.
        /// </summary>
        public int ShareType
        {
            get { return this.Type; }
        }

        public string NetId
        {
            get { return NetId_; }
            set { NetId_ = value; }
        }

        public string Alias
        {
            get { return this.Name; }
            set { this.Name = value; }
        }

        public string Path
        {
            get { return this.path_; }
            set { this.path_ = value; }
        }

        public bool Access
        {
            get { return this.access_; }
            set { this.access_ = value; }
        }

        public bool Available
        {
            get { return available_; }
            set { available_ = value; }
        }

        public ICollection Contacts
        {
            // Taken live from the base's Alist each time it is read.
            get { return this.Alist.Accesses; }
        }

        public Hashtable ExtContacts
        {
            get { return this.Alist.GetExtContacts(); }
        }

        public String Data
        {
            get { return this.data_; }
        }


        public String Classname
        {
            get { return this.classname; }
            set { this.classname = value; }
        }

        public void SetData(String xmldata)
        {
            // Empty input, as StringUtils.IsEmpty judges it, leaves Data as it was, and a parse
            // failure in LoadXml throws before Data is touched.
            if (StringUtils.IsEmpty(xmldata) == false)
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xmldata);
                // Holds the document's markup as XmlDocument writes it back, not the original
                // text.
                this.data_ = doc.InnerXml;
            }
        }


        // Return a XmlFormat String
        public override string toShareXml()
        {
            XmlDocument doc = new XmlDocument();
            // No XML declaration is written; the Name, Type and Class children match the layout
            // ShareType.fromXml expects.
            XmlElement parentNode = doc.CreateElement("", "ShareType", "");
            XmlElement nameNode = doc.CreateElement("Name");
            nameNode.InnerText = this.Name;
            parentNode.AppendChild(nameNode);

            XmlElement typeNode = doc.CreateElement("Type");
            typeNode.InnerText = Convert.ToString(this.Type);
            parentNode.AppendChild(typeNode);

            XmlElement classNameNode = doc.CreateElement("Class");
            classNameNode.InnerText = this.classname;
            parentNode.AppendChild(classNameNode);

            XmlElement pathNode = doc.CreateElement("Path");
            pathNode.InnerText = this.Path;
            parentNode.AppendChild(pathNode);

            XmlElement accessNode = doc.CreateElement("Access");
            // Serialized as "True" or "False", which Boolean.Parse in fromShareXml accepts.
            accessNode.InnerText = this.Access.ToString();
            parentNode.AppendChild(accessNode);

            XmlElement availableNode = doc.CreateElement("Available");
            availableNode.InnerText = this.Available.ToString();
            parentNode.AppendChild(availableNode);

            XmlElement netIdNode = doc.CreateElement("NetworkId");
            netIdNode.InnerText = this.NetId;
            parentNode.AppendChild(netIdNode);
            doc.AppendChild(parentNode); 
            return doc.OuterXml;
        }

        public override void fromShareXml(String xmlString)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlString);
            // Lookups below run from the root element and match the tag at any depth, taking the
            // first hit.
            XmlElement documentNode = doc.DocumentElement;

            XmlNodeList nameList = documentNode.GetElementsByTagName("Name");
            if (nameList.Count > 0)
            {
                this.Name = nameList[0].InnerText;
                nameList = documentNode.GetElementsByTagName("Type");
                if (nameList.Count > 0)
                {
                    // Convert.ToInt32 throws on non-numeric text, after Name has already been
                    // replaced.
                    this.Type = Convert.ToInt32(nameList[0].InnerText);
                    nameList = documentNode.GetElementsByTagName("Class");
                    if (nameList.Count > 0)
                    {
                        this.classname = nameList[0].InnerText;

                        nameList = documentNode.GetElementsByTagName("Path");
                        if (nameList.Count > 0)
                        {
                            this.Path = nameList[0].InnerText;

                            nameList = documentNode.GetElementsByTagName("Access");
                            if (nameList.Count > 0)
                            {
                                // A value that is neither "true" nor "false", in any letter case,
                                // makes Boolean.Parse throw, leaving Available and NetworkId
                                // unread.
                                this.Access = Boolean.Parse(nameList[0].InnerText);

                                nameList = documentNode.GetElementsByTagName("Available");
                                if (nameList.Count > 0)
                                {
                                    this.Available = Boolean.Parse(nameList[0].InnerText);

                                    nameList = documentNode.GetElementsByTagName("NetworkId");
                                    // NetworkId is read last, so it is updated only when all six
                                    // earlier elements were present.
                                    if (nameList.Count > 0)
                                        this.NetId = nameList[0].InnerText;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
