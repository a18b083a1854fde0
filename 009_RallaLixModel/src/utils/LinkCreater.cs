/*
 * Stores a link record as a small XML file and reads it back. Create builds a Link element holding
 * owner, user id and target. Save wraps that element in a Container element that carries the
 * description, and writes it to the path fixed by the constructor. Read loads the file once,
 * caches it in doc and copies the four values into the fields; the Is* checks call Read and then
 * compare against those fields. The cached doc also controls Save: a file is written only while
 * doc is null, and Dispose clears it.
 */
using System;
using System.Xml;
using System.IO;
using NorvaLor;

namespace RallaLix.Model.utils
{
    public class LinkCreater : IDisposable 
    {
        /// <summary>
        /// Shared by all instances. The two- and six-argument constructors append it after a dot,
        /// so name "a" with extension "lnk" in folder "links" gives "links\a.lnk".
        /// </summary>
        private static string fileext = ApplicationSettings.ShortCutExtension;
        /// <summary>
        /// Cache shared by Save and Read. It is null until one of them runs after construction or
        /// Dispose.
        /// </summary>
        private XmlDocument doc;
        private string filename = String.Empty;
        private string folder = String.Empty;
        private string fullname = String.Empty;
        
        private string description = String.Empty;
        private string owner = String.Empty;
        private string userId = String.Empty;
        private string target = String.Empty;

        public LinkCreater(string filename)
        {
            // The path is used as given, with no extension appended. All other fields stay empty
            // until Read fills them from the file.
            fullname = filename;
        }

        public LinkCreater(string folder, string filename)
        {
            this.folder = folder;
            this.filename = filename;
            fullname = Path.Combine(folder, String.Format("{0}.{1}",filename,fileext));
        }

        public LinkCreater(string folder, string filename, string description, string owner, string userId, string target)
        {
            this.folder = folder;
            this.filename = filename;
            this.description = description;
            this.owner = owner;
            this.userId = userId;
            this.target = target;
            fullname = Path.Combine(folder, String.Format("{0}.{1}", filename, fileext));
        }

        ~LinkCreater()
        {
            Dispose();
        }

        public string Owner
        {
            get { return owner; }
        }

        public string UserId
        {
            get { return userId; }
        }

        public string Target
        {
            get { return target; }
        }

        public string Description
        {
            get { return description; }
        }

        /// <summary>
        /// True only when the file is present and its UserId matches. When the file is missing,
        /// IsUser is never reached, so no Read happens.
        /// </summary>
        public bool Exists(string userid)
        {
            if (Exists() && IsUser(userid))
            {
                return true;
            }
            return false;
        }

        public bool Exists()
        {
            return File.Exists(fullname);
        }

        public XmlDocument Create()
        {
            // A local document, separate from the cached doc, so Create can be called any number
            // of times without changing Save or Read state. The description is left out here; Save
            // adds it as an attribute of the enclosing element.
            XmlDocument doc = new XmlDocument();
            XmlElement shortCut = doc.CreateElement("Link");
            
            XmlElement eOwner = doc.CreateElement("Owner");
            eOwner.InnerText = owner;
            shortCut.AppendChild(eOwner);

            XmlElement eUserId = doc.CreateElement("UserId");
            eUserId.InnerText = userId;
            shortCut.AppendChild(eUserId);

            XmlElement eTarget = doc.CreateElement("Target");
            eTarget.InnerText = target;
            shortCut.AppendChild(eTarget);

            doc.AppendChild(shortCut);
            return doc;
        }

        public void Save()
        {
            // Save writes at most once per cached document. After a Read or an earlier Save, doc
            // is already set and the method returns without writing.
            if (doc == null)
            {
                doc = new XmlDocument();
            }else 
            {
                return;
            }

            XmlTextWriter writer = null;
            try
            {
                XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                doc.AppendChild(xmldecl);
                XmlElement root = doc.CreateElement("Container");
                root.SetAttribute("Description", description);
                XmlDocumentFragment xmlFragment = doc.CreateDocumentFragment();
                // The Link element from Create belongs to another XmlDocument, so it is copied in
                // through its XML text rather than appended as a node.
                xmlFragment.InnerXml = Create().OuterXml;
                root.AppendChild(xmlFragment);
                doc.AppendChild(root);
                // The writer creates the file at fullname, or overwrites it if it already exists.
                writer = new XmlTextWriter(fullname, null);
                writer.Formatting = Formatting.Indented;
                doc.WriteContentTo(writer);
            }catch(Exception ex)
            {
                // Failures are only logged and the caller gets no signal. Because doc stays set, a
                // later Save does not retry.
                Configuration.Instance.ToConsole("The function LinkCreater.Save throw exception: {0}", ex.Message);
            }finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

        public XmlDocument Read()
        {
            if (doc == null)
            {
                doc = new XmlDocument();
            }
            else
            {
                // Returns the cached document without reopening the file, so the fields keep the
                // values from the first read or from the document Save built.
                return doc;
            }

            try
            {
                FileStream fs = File.Open(fullname, FileMode.Open, FileAccess.Read, FileShare.Read);
                using (fs)
                {
                    if (fs.Length == 0)
                    {
                        // An empty file yields the new, empty document and leaves every field
                        // unchanged.
                        return doc;
                    }
                    doc.Load(fs);

                    XmlNodeList Nodes = doc.GetElementsByTagName("Container");
                    if (Nodes.Count > 0)
                    {
                        // If Container has no Description attribute, this throws; the catch below
                        // logs it and the remaining fields keep their old values.
                        description = Nodes[0].Attributes["Description"].Value;
                    }
                    Nodes = doc.GetElementsByTagName("Owner");
                    if (Nodes.Count > 0)
                    {
                        // Each value comes from the first element with that tag name anywhere in
                        // the document.
                        owner = Nodes[0].InnerText;
                    }
                    Nodes = doc.GetElementsByTagName("UserId");
                    if (Nodes.Count > 0)
                    {
                        userId = Nodes[0].InnerText;
                    }
                    Nodes = doc.GetElementsByTagName("Target");
                    if (Nodes.Count > 0)
                    {
                        target = Nodes[0].InnerText;
                    }
                    
                }
            }catch(Exception ex)
            {
                Configuration.Instance.ToConsole("The function LinkCreater.Read throw exception: {0}", ex.Message);
            }
            return doc;
        }

        public bool IsOwner(string owner)
        {
            // Read runs first so the fields hold the file's values. The comparison is ordinal,
            // case-sensitive string equality.
            Read();
            if (this.owner == owner)
            {
                return true;
            }
            return false;
        }

        public bool IsUser(string userId)
        {
            Read();
            if (this.userId == userId)
            {
                return true;
            }
            return false;
        }

        public bool IsTarget(string target)
        {
            Read();
            if (this.target == target)
            {
                return true;
            }
            return false;
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Only the cache is dropped, so the next Read reloads the file and the next Save
            // writes again.
            doc = null;
        }

        #endregion
    }
}
