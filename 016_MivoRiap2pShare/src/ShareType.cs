/*
 * Holds a share's name, integer type and class name and round-trips them through a small XML
 * document whose ShareType root has Name, Type and Class children. toXml puts an XML declaration
 * before the root. fromXml reads the first match of each tag anywhere in the document, in the
 * order Name, Type, Class. It stops at the first tag it cannot find, so the fields after that one
 * keep their old values.
 */
using System;
using System.Xml;

namespace MivoRia.p2p.Share
{
    public class ShareType
    {
        private int type;
        private string name;
        private string classname;

        public ShareType()
        { }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int Type
        {
            get { return type; }
            set { type = value; }
        }

        public string Classname
        {
            get { return classname; }
            set { classname = value; }
        }

        public string toXml()
        {
            String returnValue = "";
            XmlDocument doc = new XmlDocument();
            XmlNode docNode = doc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            doc.AppendChild(docNode);
            // The root is created with an empty namespace, so its children carry no namespace and
            // fromXml finds them by plain tag name.
            XmlElement parentNode = doc.CreateElement("", "ShareType", "");
            XmlElement nameNode = doc.CreateElement("Name");
            nameNode.InnerText = this.name;
            parentNode.AppendChild(nameNode);

            XmlElement typeNode = doc.CreateElement("Type");
            // Type is written as a decimal string, the same form Convert.ToInt32 in fromXml parses
            // back.
            typeNode.InnerText = Convert.ToString(this.type);
            parentNode.AppendChild(typeNode);

            XmlElement classNameNode = doc.CreateElement("Class");
            classNameNode.InnerText = this.classname;
            parentNode.AppendChild(classNameNode);


            // The declaration was appended first, so the serialized text starts with it and the
            // ShareType root follows.
            doc.AppendChild(parentNode);
            returnValue = doc.OuterXml;
            return returnValue;
        }


        public void fromXml(String xmlString)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlString);
            // GetElementsByTagName searches the whole document, so a Name element nested at any
            // depth counts, and the first in document order wins.
            XmlNodeList nameList = doc.GetElementsByTagName("Name");
            if (nameList.Count > 0)
            {
                this.name = nameList[0].InnerText;
                nameList = doc.GetElementsByTagName("Type");
                if (nameList.Count > 0)
                {
                    // Non-numeric Type text makes Convert.ToInt32 throw FormatException after name
                    // has already been overwritten, leaving the object half updated.
                    this.type = Convert.ToInt32(nameList[0].InnerText);
                    nameList = doc.GetElementsByTagName("Class");
                    if (nameList.Count > 0)
                        this.classname = nameList[0].InnerText;
                }
            }
        }
    }

}
