/*
 * Keeps the program's settings in one shared object. Creating it reads an XML options file, then
 * fills the proxy address and port fields from LeafBaseConfiguration.Instance.LeafRegistry, the IE
 * proxy settings or WPAD auto-discovery. The call order is constructor, then UpdateOptions, then
 * DetectProxySettings, then UpdateProxySettings. SaveOptions writes the plain settings back to the
 * XML file and the proxy values back to the registry object, then raises Changed. ParseProxyUrl
 * turns strings such as "http=host:port;socks5=host:port" into address and port pairs.
 * PropertyHelper reads typed values from a Hashtable and falls back to a default.
 */
using System;
using System.Windows.Forms;
using System.Net;
using System.Xml;
using System.Data.SqlClient;
using System.Collections;
using System.Text;
using System.IO;

namespace ObdaRa.Utils
{
  /// <summary>
  /// RallaLix.Utils.Options for receiving and saving.
  /// </summary>
  public class Options : IOptions, IDisposable
  {
    #region Local variables:
    
    /// <summary>
    /// Local variable of settings.
    /// </summary>
    private bool blPort_frwrd = false;
    /// <summary>
    /// Mirrors LeafRegistry.AutoDetectProxy. DetectProxySettings loads it and SaveOptions writes it
    /// back. Together with manuallyproxy it decides which proxy source fills the address fields.
    /// </summary>
    private bool autodetectproxy = false;
    private bool enableproxyact = false;
    /// <summary>
    /// When true, DetectProxySettings parses LeafRegistry.UserProxySettings into the address and
    /// port fields.
    /// </summary>
    private bool manuallyproxy = false;

    /// <summary>
    /// Defaults used when the options file is missing or lacks the matching element. UpdateOptions
    /// overwrites each one only if its element is found.
    /// </summary>
    private string strMake = "Netgear";
    private string strModel = "";
    /// <summary>
    /// Counts and the port are kept as text: they are written and read back as raw element text,
    /// with no numeric check.
    /// </summary>
    private string strFireWall_Num = "2";
    private string strRetries_Num = "6";
    private string strProtocol = "TCP";
    private string strPort = "6300";
    private string strPriority = "High";
    /// <summary>
    /// Host and port for each proxy kind, held as strings where String.Empty means not set.
    /// SaveOptions, WebProxy and DetectProxySettings all test against String.Empty, not null.
    /// </summary>
    private string httpproxyport = String.Empty;
    private string httpproxyadr = String.Empty;
    private string httpsproxyport = String.Empty;
    private string httpsproxyadr = String.Empty;
    private string socks4proxyport = String.Empty;
    private string socks4proxyadr = String.Empty;
    private string socks5proxyport = String.Empty;
    private string socks5proxyadr = String.Empty;
    /// <summary>
    /// Proxy credentials. In the registry they are stored as one encrypted "user:password" string,
    /// not in the XML file.
    /// </summary>
    private string proxyuser = String.Empty;
    private string proxypswrd = String.Empty;

    /// <summary>
    /// IE-derived proxy information. UpdateProxySettings replaces it on every DetectProxySettings
    /// call, and Dispose sets it to null.
    /// </summary>
    private RallaLix.Model.utils.AutomaticProxy proxy;
    
    private bool previousSModeLeaf = true;
    
    private bool previousSModeService = false;

    /// <summary>
    /// Stored as an int so the XML holds a number. The Encryption property maps 1 to true and any
    /// other value to false.
    /// </summary>
    private int intEncryption = 1;
    
    private bool enableFireWall = true;

    private bool enableRescanDevLst = true;
    
    private bool enableReuseConn = true;

    private bool enableNotificatioin = true;

    /// <summary>
    /// Full path of the XML options file. It is fixed once in the constructor and used by both
    /// UpdateOptions and SaveOptions.
    /// </summary>
    private string optspath = string.Empty;
    
    #endregion Local variables

    #region Construct & Destruct:
    /// <summary>
    /// Constructor.
    /// Reads options from the options configuration file.
    /// </summary>
    private Options()
      : base()
    {
      // Builds the path as ApplicationData\DataDirName\P2P_OPTIONS_CONFIG with backslash
      // separators.
      optspath = string.Format("{0}\\{1}\\{2}", RallaLix.Model.utils.Configuration.Instance.ApplicationData, RallaLix.Model.Properties.Settings.Default.DataDirName,
      NorvaLor.Properties.Settings.Default.P2P_OPTIONS_CONFIG);

      // Loading inside construction means the first Initialize already returns filled-in options,
      // including the detected proxy fields.
      this.UpdateOptions();
    }

    ~Options()
    {
      // The finalizer runs Dispose, which also clears the shared static instance.
      this.Dispose();
    }

    /// <summary>
    /// Drops the proxy reference and clears the static instance. The next Initialize then builds a
    /// new Options and rereads the file, while callers holding the old object keep using it.
    /// </summary>
    public void Dispose()
    {
      proxy = null;
      instance = null;
    }
    #endregion
    #region instance's methods:
    // single self-reference to Options
    private static Options instance = null;

    /// <summary>
    /// The first call constructs and loads the options. Later calls return the same object until
    /// Dispose clears it.
    /// </summary>
    public static Options Initialize()
    {
      if (instance == null)
      {
         instance = new Options();
      }
      return instance;
    }

    /// <summary>
    /// Save Options parameter into a xml file.
    /// </summary>
    public void SaveOptions()
    {
      /// Prompt to save options to file
      XmlTextWriter xmlTW = null;
      // The whole document is built in memory first and written to disk in one step near the end
      // of the try block.
      XmlDocument doc = new XmlDocument();

      try
      {
        ///Add xml declaration.
        XmlDeclaration xmldecl;
        xmldecl = doc.CreateXmlDeclaration(
          "1.0","utf-8",null
          );
        doc.AppendChild(xmldecl);

        //Add element Settings
        XmlElement settings = doc.CreateElement( "Settings");
        // Each setting becomes a child of Settings whose tag is the one UpdateOptions searches
        // for. The Name attribute is only a readable label that UpdateOptions ignores. Renaming a
        // tag here without renaming it in UpdateOptions makes that value fall back to its default
        // on the next load.
        XmlElement xmlelmake = doc.CreateElement("Make");
        xmlelmake.SetAttribute("Name","Make");
        xmlelmake.InnerText = strMake;
        settings.AppendChild(xmlelmake);

        XmlElement xmlelmodel  = doc.CreateElement("Model");
        xmlelmodel.SetAttribute("Name","Model");
        xmlelmodel.InnerText = strModel;
        settings.AppendChild(xmlelmodel);

        XmlElement xmlelfr_num = doc.CreateElement("FireWall_Num");
        xmlelfr_num.SetAttribute("Name","Number of firewalls");
        xmlelfr_num.InnerText = strFireWall_Num;
        settings.AppendChild(xmlelfr_num);

        XmlElement xmlelrr_num = doc.CreateElement("Retries_Num");
        xmlelrr_num.SetAttribute("Name","Number of retries");
        xmlelrr_num.InnerText = strRetries_Num;
        settings.AppendChild(xmlelrr_num);

        XmlElement xmlelpfrwrd = doc.CreateElement("Port_frwrd");
        xmlelpfrwrd.SetAttribute("Name","Enable port forwarding");
        // bool.ToString gives "True" or "False", which bool.Parse in UpdateOptions accepts.
        xmlelpfrwrd.InnerText = blPort_frwrd.ToString();
        settings.AppendChild(xmlelpfrwrd);
        
        XmlElement xmlelprotocol = doc.CreateElement("Protocol");
        xmlelprotocol.SetAttribute("Name","Protocol");
        xmlelprotocol.InnerText = strProtocol;
        settings.AppendChild(xmlelprotocol);
        
        XmlElement xmlelport = doc.CreateElement("Port");
        xmlelport.SetAttribute("Name","Port");
        xmlelport.InnerText = strPort;
        settings.AppendChild(xmlelport);
        
        XmlElement xmlelpriority = doc.CreateElement("Priority");
        xmlelpriority.SetAttribute("Name","Process priority");
        xmlelpriority.InnerText = strPriority;
        settings.AppendChild(xmlelpriority);
        
        XmlElement xmlelstartmodLeaf = doc.CreateElement("AutoStartLeaf");
        xmlelstartmodLeaf.SetAttribute("Name","Previous Start Up mode of Leaf");
        xmlelstartmodLeaf.InnerText = previousSModeLeaf.ToString();
        settings.AppendChild(xmlelstartmodLeaf);

        XmlElement xmlelstartmodService = doc.CreateElement("AutoStartService");
        xmlelstartmodService.SetAttribute("Name","Previous Start Up mode of Service");
        xmlelstartmodService.InnerText = previousSModeService.ToString();
        settings.AppendChild(xmlelstartmodService);

        XmlElement xmlelencrypt = doc.CreateElement("Encryption");
        xmlelencrypt.SetAttribute("Name","P2P Encryption");
        // Written as integer text, for example "1", and read back with Convert.ToInt32.
        xmlelencrypt.InnerText = intEncryption.ToString();
        settings.AppendChild(xmlelencrypt);

        XmlElement xmlelFireWall = doc.CreateElement("EnableFireWall");
        xmlelFireWall.SetAttribute("Name", "Enable FireWall");
        xmlelFireWall.InnerText = enableFireWall.ToString();
        settings.AppendChild(xmlelFireWall);

        XmlElement xmlelEnableNotificatioin = doc.CreateElement("EnableNotification");
        xmlelEnableNotificatioin.SetAttribute("Name", "Enable Notification Window");
        xmlelEnableNotificatioin.InnerText = enableNotificatioin.ToString();
        settings.AppendChild(xmlelEnableNotificatioin);

        XmlElement xmlELEnableRescanDevLst = doc.CreateElement("EnableRescan");
        xmlELEnableRescanDevLst.SetAttribute("Name", "Rescan device list");
        xmlELEnableRescanDevLst.InnerText = enableRescanDevLst.ToString();
        settings.AppendChild(xmlELEnableRescanDevLst);

        XmlElement xmlELEnableReuseConn = doc.CreateElement("EnableReuseConn");
        xmlELEnableReuseConn.SetAttribute("Name", "Reuse connection method");
        xmlELEnableReuseConn.InnerText = enableReuseConn.ToString();
        settings.AppendChild(xmlELEnableReuseConn);

        // Appended after the declaration, so Settings becomes the document element that
        // UpdateOptions reads as root.
        doc.AppendChild(settings);

        // With a null encoding the writer uses UTF-8 and creates or overwrites the file at
        // optspath. WriteContentTo writes the declaration and Settings. The writer is closed in
        // finally.
        xmlTW = new XmlTextWriter(optspath, null); 
        xmlTW.Formatting = Formatting.Indented; 
        doc.WriteContentTo(xmlTW); 

        // Proxy values go to LeafRegistry rather than the XML file, and DetectProxySettings reads
        // them back from there.
        LeafBaseConfiguration.Instance.LeafRegistry.EnableProxyAccount = this.enableproxyact;
        // User and password are joined by a colon and encrypted with the key from settings. When
        // reading, DetectProxySettings takes the text before the first colon as the user and the
        // text between the first and second colons as the password, so neither part round-trips if
        // it contains a colon.
        LeafBaseConfiguration.Instance.LeafRegistry.ProxyAccount = Crypt.Encrypt_Symmetric(String.Format("{0}:{1}", proxyuser, proxypswrd), RallaLix.Model.Properties.Settings.Default.CryptPswd);

        // The condition reduces to "auto-detect off, or no stored manual string". With auto-detect
        // on, an existing manual string in the registry is left unchanged.
        if ((this.AutoDetect && LeafBaseConfiguration.Instance.LeafRegistry.UserProxySettings == String.Empty)
          || !this.AutoDetect)
        {
          // Builds entries in a fixed order for each kind that has an address. Example: http
          // address h1 with port 8080 and socks5 address h2 with port 1080 give
          // "http=h1:8080;socks5=h2:1080;" before trimming. An empty port still writes the entry,
          // as "http=h1:".
          StringBuilder sb = new StringBuilder();
          if (this.httpproxyadr != String.Empty)
            sb.Append(String.Format("http={0}:{1};", this.httpproxyadr, this.httpproxyport));
          if (this.httpsproxyadr != String.Empty)
            sb.Append(String.Format("https={0}:{1};", this.httpsproxyadr, this.httpsproxyport));
          if (this.socks4proxyadr != String.Empty)
            sb.Append(String.Format("socks4={0}:{1};", this.socks4proxyadr, this.socks4proxyport));
          if (this.socks5proxyadr != String.Empty)
            sb.Append(String.Format("socks5={0}:{1};", this.socks5proxyadr, this.socks5proxyport));

          // Removes the trailing semicolon. If no kind has an address the string stays empty and
          // clears the stored manual settings.
          if (sb.Length > 0) sb.Length -= 1;
          LeafBaseConfiguration.Instance.LeafRegistry.UserProxySettings = sb.ToString();
        }

        LeafBaseConfiguration.Instance.LeafRegistry.AutoDetectProxy = this.autodetectproxy;
        LeafBaseConfiguration.Instance.LeafRegistry.ManuallyProxy = this.manuallyproxy;

      }
      catch
      {
      }
      finally
      {
        // Runs even when building or writing fails and the exception is swallowed. The writer is
        // closed and Changed handlers are raised either way.
        if (xmlTW != null)
          xmlTW.Close();
        if (this.changedHandlers != null)
          this.changedHandlers(this, new EventArgs()); 
      }
    }

    public virtual void SetProxyOptions()
    {
    }

    /// <summary>
    /// Returns address then port for the given kind. It prefers the registry's manual string,
    /// otherwise uses the IE default proxy if one exists, and otherwise returns two empty strings.
    /// The array can hold a different number of parts when the entry has no colon or several.
    /// </summary>
    public string[] GetUserProxySettings(ProxyType type)
    {
      string[] adrPort = new string[] { String.Empty, String.Empty };
      if(LeafBaseConfiguration.Instance.LeafRegistry.UserProxySettings != null
        && LeafBaseConfiguration.Instance.LeafRegistry.UserProxySettings != String.Empty)
      {
        adrPort = ParseProxyUrl(LeafBaseConfiguration.Instance.LeafRegistry.UserProxySettings, type)
          as string[];
      }
      else if(proxy != null && proxy.IsDefaultIEProxy)
      {
        adrPort = ParseProxyUrl(proxy.DefaultProxy, type) 
          as string[];
      }
      return adrPort;
    }

    #region Proxy settings detect

    /// <summary>
    /// Reloads flags and credentials from the registry, clears all address fields, then refreshes
    /// the IE proxy and fills the fields by the flags. A kind that no chosen source supplies ends
    /// empty.
    /// </summary>
    public void DetectProxySettings()
    {
      try
      {
        autodetectproxy = LeafBaseConfiguration.Instance.LeafRegistry.AutoDetectProxy;
        manuallyproxy = LeafBaseConfiguration.Instance.LeafRegistry.ManuallyProxy;

        enableproxyact = LeafBaseConfiguration.Instance.LeafRegistry.EnableProxyAccount;
        // Credentials are decrypted only when the account is enabled. Otherwise proxyuser and
        // proxypswrd keep whatever values they already had.
        if (enableproxyact)
        {
          try
          {
            // User and password are decrypted in separate try blocks, so a failure affects only
            // that part. Example: decrypted text "u1" with no colon gives user "u1", while [1]
            // throws and the password becomes empty.
            this.proxyuser = Crypt.Decrypt_Symmetric(LeafBaseConfiguration.Instance.LeafRegistry.ProxyAccount, RallaLix.Model.Properties.Settings.Default.CryptPswd).Split(':')[0];
          }
          catch
          {
            this.proxyuser = String.Empty;
          }
          try
          {
            this.proxypswrd = Crypt.Decrypt_Symmetric(LeafBaseConfiguration.Instance.LeafRegistry.ProxyAccount, RallaLix.Model.Properties.Settings.Default.CryptPswd).Split(':')[1];
          }
          catch
          {
                this.proxypswrd = String.Empty;
          }
        }

        //инициализация
        this.httpproxyport = String.Empty;
        // Clearing first keeps stale addresses from a previous call from surviving when the
        // selected source lacks that kind.
        this.httpproxyadr = String.Empty;
        this.httpsproxyport = String.Empty;
        this.httpsproxyadr = String.Empty;
        this.socks4proxyport = String.Empty;
        this.socks4proxyadr = String.Empty;
        this.socks5proxyport = String.Empty;
        this.socks5proxyadr = String.Empty;
        
        // Must run before both branches below, since the IE and WPAD branch reads proxy.
        this.UpdateProxySettings();
        if (this.manuallyproxy)
        {
          RallaLix.Model.utils.Configuration.Instance.ToConsole("Get manually proxy settings.");

          // Index [1] is the port and [0] the address. An entry without a colon, such as
          // "http=h1", yields a one-element array. Indexing [1] then throws out of this method,
          // because the surrounding try has only a finally.
          this.httpproxyport = ParseProxyUrl(LeafBaseConfiguration.Instance.LeafRegistry.UserProxySettings, ProxyType.Http)[1];
          this.httpproxyadr = ParseProxyUrl(LeafBaseConfiguration.Instance.LeafRegistry.UserProxySettings, ProxyType.Http)[0];

          this.httpsproxyport = ParseProxyUrl(LeafBaseConfiguration.Instance.LeafRegistry.UserProxySettings, ProxyType.Https)[1];
          this.httpsproxyadr = ParseProxyUrl(LeafBaseConfiguration.Instance.LeafRegistry.UserProxySettings, ProxyType.Https)[0];

          this.socks4proxyport = ParseProxyUrl(LeafBaseConfiguration.Instance.LeafRegistry.UserProxySettings, ProxyType.Socks4)[1];
          this.socks4proxyadr = ParseProxyUrl(LeafBaseConfiguration.Instance.LeafRegistry.UserProxySettings, ProxyType.Socks4)[0];

          this.socks5proxyport = ParseProxyUrl(LeafBaseConfiguration.Instance.LeafRegistry.UserProxySettings, ProxyType.Socks5)[1];
          this.socks5proxyadr = ParseProxyUrl(LeafBaseConfiguration.Instance.LeafRegistry.UserProxySettings, ProxyType.Socks5)[0];
          
          // With no socks4 or socks5 entry, a generic "socks=" entry is used and stored in the
          // socks4 fields.
          if(this.socks4proxyadr == String.Empty && this.socks5proxyadr == String.Empty)
          {
            this.socks4proxyport = ParseProxyUrl(LeafBaseConfiguration.Instance.LeafRegistry.UserProxySettings, ProxyType.Socks)[1];
            this.socks4proxyadr = ParseProxyUrl(LeafBaseConfiguration.Instance.LeafRegistry.UserProxySettings, ProxyType.Socks)[0];
          }
        }
        
        // Takes the IE/WPAD path when auto-detect is on and either manual mode is off or the
        // manual string is empty. With both flags on and a manual string present, only the manual
        // values apply.
        if((this.autodetectproxy && !this.manuallyproxy) ||
          (this.autodetectproxy && this.manuallyproxy && LeafBaseConfiguration.Instance.LeafRegistry.UserProxySettings == string.Empty))
        {
          RallaLix.Model.utils.Configuration.Instance.ToConsole("Get IE proxy settings.");

          if (this.proxy.IsDefaultIEProxy)
          {
            // Ports come through ProxyPort, which gives an empty port when the entry has no colon
            // instead of throwing as direct [1] indexing would.
            this.httpproxyport = ProxyPort(proxy.DefaultProxy, ProxyType.Http);
            this.httpproxyadr = ParseProxyUrl(proxy.DefaultProxy, ProxyType.Http)[0];
            this.httpsproxyport = ProxyPort(proxy.DefaultProxy, ProxyType.Https);
            this.httpsproxyadr = ParseProxyUrl(proxy.DefaultProxy, ProxyType.Https)[0];
            this.socks4proxyport = ProxyPort(proxy.DefaultProxy, ProxyType.Socks4);
            this.socks4proxyadr = ParseProxyUrl(proxy.DefaultProxy, ProxyType.Socks4)[0];
            this.socks5proxyport = ProxyPort(proxy.DefaultProxy, ProxyType.Socks5);
            this.socks5proxyadr = ParseProxyUrl(proxy.DefaultProxy, ProxyType.Socks5)[0];

            if (this.socks4proxyadr == String.Empty && this.socks5proxyadr == String.Empty)
            {
              this.socks4proxyport = ProxyPort(proxy.DefaultProxy, ProxyType.Socks);
              this.socks4proxyadr = ParseProxyUrl(proxy.DefaultProxy, ProxyType.Socks)[0];
            }
          }
          
          // With no IE default proxy, WPAD is asked which proxy to use for the configuration
          // server URL.
          if (!this.proxy.IsDefaultIEProxy)
        {
          RallaLix.Model.utils.Configuration.Instance.ToConsole("AutoDetect proxy settings.");

        this.proxy.AutoDetectSettings = true;
                      System.Uri url = new System.Uri(NorvaLor.Properties.Settings.Default.CONFIG_SERVER);
                      System.Uri wpadProxy = this.proxy.GetProxy(url);

          RallaLix.Model.utils.Configuration.Instance.ToConsole("Get Proxy by using  Auto-Discovery (WPAD) protocol, host - {0}", wpadProxy.ToString());

                      // A returned host equal to the requested one is taken as "no proxy" and
                      // leaves every field empty. Otherwise the scheme picks the field pair, and
                      // an unknown scheme also leaves all fields empty.
                      if (url.Host != wpadProxy.Host)
                      {
                        if (wpadProxy.Scheme == "http")
                        {
                        this.httpproxyport = wpadProxy.Port.ToString();
                        this.httpproxyadr = wpadProxy.Host;
                        }
                        if (wpadProxy.Scheme == "https")
                        {
                        this.httpsproxyport = wpadProxy.Port.ToString();
                        this.httpsproxyadr = wpadProxy.Host;
                        }
                        // Both "socks" and "socks4" schemes fill the socks4 fields, matching the
                        // generic socks fallback above.
                        if (wpadProxy.Scheme == "socks" || wpadProxy.Scheme == "socks4")
                        {
                        this.socks4proxyport = wpadProxy.Port.ToString();
                        this.socks4proxyadr = wpadProxy.Host;
                        }
                        if (wpadProxy.Scheme == "socks5")
                        {
                        this.socks5proxyport = wpadProxy.Port.ToString();
                        this.socks5proxyadr = wpadProxy.Host;
                        }
                      }
                    }
        }
      }
      finally
      {
        // Logs the addresses on every exit, including when an exception leaves the method.
        RallaLix.Model.utils.Configuration.Instance.ToConsole("Proxy settings: httpaddr - {0}, httpsaddr - {1}, socks4addr - {2}, socks5addr - {3}",
                                                              this.httpproxyadr, this.httpsproxyadr, this.socks4proxyadr, this.socks5proxyadr);
      }
    }

    #endregion

    /// <summary>
    /// Read from configuration file and initialize.
    /// </summary>
    public void UpdateOptions()
    {
      XmlDocument doc = new XmlDocument();
      // A null resolver stops the loader from fetching external resources such as DTDs referenced
      // by the file.
      doc.XmlResolver = null;

      try
      {
        // A missing or locked file throws. The empty catch below then keeps the current values,
        // and execution still reaches DetectProxySettings.
        using (FileStream strm = File.Open(optspath, 
          FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
        {
          // This return leaves UpdateOptions at once, so for an empty file DetectProxySettings at
          // the end is skipped and the proxy fields keep their previous values.
          if (strm.Length == 0)
            return;

          doc.Load(strm);

          XmlElement root = doc.DocumentElement;
          // GetElementsByTagName matches exact tag names anywhere under the root, so "Port" does
          // not match "Port_frwrd". Only the first match is used.
          XmlNodeList list = root.GetElementsByTagName("Make");
          if(list.Count > 0)
            this.strMake = list[0].InnerText;
          list = root.GetElementsByTagName("Model");
          if(list.Count > 0)
            this.strModel = list[0].InnerText;
          list = root.GetElementsByTagName("FireWall_Num");
          if(list.Count > 0)
            this.strFireWall_Num = list[0].InnerText;
          list = root.GetElementsByTagName("Retries_Num");
          if(list.Count > 0)
            this.strRetries_Num = list[0].InnerText;
          list = root.GetElementsByTagName("Port_frwrd");
          // bool.Parse accepts "true" and "false" in any case and throws on anything else. The
          // catch then skips every later element, which keeps its current value, while earlier
          // ones stay assigned.
          if(list.Count > 0)
            this.blPort_frwrd = bool.Parse(list[0].InnerText);
          list = root.GetElementsByTagName("Protocol");
          if(list.Count > 0)
            this.strProtocol= list[0].InnerText;
          list = root.GetElementsByTagName("Port");
          if(list.Count > 0)
            this.strPort = list[0].InnerText;
          list = root.GetElementsByTagName("Priority");
          if(list.Count > 0)
            this.strPriority = list[0].InnerText;
          list = root.GetElementsByTagName("AutoStartLeaf");
          if(list.Count > 0)
            this.previousSModeLeaf = bool.Parse(list[0].InnerText);
          list = root.GetElementsByTagName("AutoStartService");
          if(list.Count > 0)
            this.previousSModeService = bool.Parse(list[0].InnerText);
          list = root.GetElementsByTagName("Encryption");
          // Non-numeric text throws here, with the same effect of skipping all later elements.
          if(list.Count > 0)
            this.intEncryption = Convert.ToInt32(list[0].InnerText);
          list = root.GetElementsByTagName("EnableFireWall");
          if (list.Count > 0)
            this.enableFireWall = bool.Parse(list[0].InnerText);
          list = root.GetElementsByTagName("EnableNotification");
          if (list.Count > 0)
            this.enableNotificatioin = bool.Parse(list[0].InnerText);
          list = root.GetElementsByTagName("EnableRescan");
          if (list.Count > 0)
            this.enableRescanDevLst = bool.Parse(list[0].InnerText);
          list = root.GetElementsByTagName("EnableReuseConn");
          if (list.Count > 0)
            this.enableReuseConn = bool.Parse(list[0].InnerText);
        }
      }
      catch
      {
      }

      // Proxy detection follows file loading whether the load succeeded or failed, except in the
      // empty-file case above.
      this.DetectProxySettings();
    }

    /// <summary>
    /// Get encryption flag.
    /// </summary>
    public int GetEncryption()
    {
      // Returns the raw stored number, which may be a value other than 0 or 1 if the file held
      // one.
      return this.intEncryption;
    }

    /// <summary>
    /// Parse proxy url
    /// </summary>
    private string[] ParseProxyUrl(string url, ProxyType type)
    {
      // A null url makes IndexOf throw. The catch turns that, like any other failure, into two
      // empty strings.
      try
      {
        if (url == String.Empty)
          return new string[] { String.Empty, String.Empty };
        // In a multi-entry string the first entry containing the kind's prefix wins, and
        // everything after the removed prefix is split on colons. Example:
        // "http=h1:8080;socks5=h2:1080" with Socks5 gives {"h2","1080"}. "https=" does not contain
        // "http=", so the kinds do not collide.
        if (url.IndexOf(';') != -1)
        {
          string[] prts = url.Split(';');
          foreach (string prt in prts)
          {
            if ((type == ProxyType.Http) && (prt.IndexOf("http=") > -1))
              return prt.Replace("http=", String.Empty).Split(':');
            if ((ProxyType.Https == type) && (prt.IndexOf("https=") > -1))
              return prt.Replace("https=", String.Empty).Split(':');
            if ((ProxyType.Socks4 == type) && (prt.IndexOf("socks4=") > -1))
              return prt.Replace("socks4=", String.Empty).Split(':');
            if ((ProxyType.Socks5 == type) && (prt.IndexOf("socks5=") > -1))
              return prt.Replace("socks5=", String.Empty).Split(':');
            if ((ProxyType.Socks == type) && (prt.IndexOf("socks=") > -1))
              return prt.Replace("socks=", String.Empty).Split(':');
          }
        }
        else
        {
          // A single entry must contain a colon to match. Replace removes the prefix wherever it
          // appears.
          if ((url.IndexOf(':') != -1) && (url.IndexOf("http=") != -1) && (type == ProxyType.Http))
            return url.Replace("http=", String.Empty).Split(':');
          if ((url.IndexOf(':') != -1) && (url.IndexOf("https=") != -1) && (ProxyType.Https == type))
            return url.Replace("https=", String.Empty).Split(':');
          if ((url.IndexOf(':') != -1) && (url.IndexOf("socks4=") != -1) && (ProxyType.Socks4 == type))
            return url.Replace("socks4=", String.Empty).Split(':');
          if ((url.IndexOf(':') != -1) && (url.IndexOf("socks5=") != -1) && (ProxyType.Socks5 == type))
            return url.Replace("socks5=", String.Empty).Split(':');
          if ((url.IndexOf(':') != -1) && (url.IndexOf("socks=") != -1) && (ProxyType.Socks == type))
            return url.Replace("socks=", String.Empty).Split(':');
          // A bare "host:port" with no scheme counts only as HTTP. Example: "h1:3128" gives
          // {"h1","3128"} for Http and two empty strings for any other kind. Bare entries inside a
          // multi-entry string are never matched.
          if ((url.IndexOf(':') != -1) && (type == ProxyType.Http))
            if (url.IndexOf("http=") == -1 && url.IndexOf("https=") == -1 && url.IndexOf("socks") == -1)
              return url.Split(':');
        }
        return new string[] { String.Empty, String.Empty };
      }
      catch
      {
        return new string[] { String.Empty, String.Empty };
      }
    }

    private void UpdateProxySettings()
    {
      // Replaced on every call, so the IE settings are re-read each time DetectProxySettings runs.
      proxy = RallaLix.Model.utils.AutomaticProxy.GetProxyFromIESettings();
    }

    private string ProxyPort(string url, ProxyType type)
    {
      string[] parts = ParseProxyUrl(url, type);
      // Gives an empty port when the entry split into fewer than two parts, for example "h1"
      // alone.
      return parts.Length > 1 ? parts[1] : String.Empty;
    }
    #endregion

    #region Properties

    public string Make	//leafpad make
    {
      get
      {
        return strMake;
      }
      set 
      {
        strMake = value;
      }
    }

    public string Model			//Model of leafpad
    {
      get
      {
        return strModel;
      }
      set 
      {
        strModel = value;
      }
    }
    
    public string FireWall_Num	//number of firewall open
    {
      get
      {
        return strFireWall_Num;
      }
      set 
      {
        strFireWall_Num = value;
      }

    }
    
    public string Retries_Num		//number of times to try for port distribution
    {
      get
      {
        return strRetries_Num;
      }
      set 
      {
        strRetries_Num = value;
      }
    }
    
    public string Protocol		//protocol of open port
    {
      get
      {
        return strProtocol;
      }
      set 
      {
        strProtocol = value;
      }

    }
    
    public string Port			//port of the communication
    {
      get
      {
        return strPort;
      }
      set 
      {
        strPort = value;
      }

    }
    
    public string Priority		//the priority of leaf works
    {
      get
      {
        return strPriority;
      }
      set 
      {
        strPriority = value;
      }

    }

    public bool Port_frwrd		//enable port forwarding or not
    {
      get
      {
        return blPort_frwrd;
      }
      set 
      {
        blPort_frwrd = value;
      }
    }

    /// <summary>
    /// SaveOptions reads this flag to decide whether the manual proxy string is rebuilt.
    /// </summary>
    public bool AutoDetect
    {
      get
      {
        return this.autodetectproxy;
      }
      set
      {
        this.autodetectproxy = value ;
      }
    }

    public bool ManuallyDetect
    {
      get
      {
        return this.manuallyproxy;
      }
      set
      {
        this.manuallyproxy = value;
      }
    }

    /// <summary>
    /// Only the HTTP and HTTPS fields are used, tried in this order: HTTP address without a port,
    /// HTTP with a port, HTTPS with a port, then HTTPS without a port. SOCKS fields are never used.
    /// A non-numeric port makes Convert.ToInt32 throw.
    /// </summary>
    public IWebProxy WebProxy
    {
      get
      {
        IWebProxy iWebProxy = null;
        if (this.HttpProxyPort == String.Empty && this.HttpProxyAddress != String.Empty)
        {
          // With no port, the single-argument WebProxy constructor receives the address as the
          // whole proxy URI.
          iWebProxy = new WebProxy(this.HttpProxyAddress);
          iWebProxy.Credentials = this.NetworkCredential;
        }
        else if (this.HttpProxyPort != String.Empty && this.HttpProxyAddress != String.Empty)
        {
          iWebProxy = new WebProxy(this.HttpProxyAddress, Convert.ToInt32(this.HttpProxyPort));
          iWebProxy.Credentials = this.NetworkCredential;
        }
        else if (this.HttpsProxyPort != String.Empty && this.HttpsProxyAddress != String.Empty)
        {
          iWebProxy = new WebProxy(this.HttpsProxyAddress, Convert.ToInt32(this.HttpsProxyPort));
          iWebProxy.Credentials = this.NetworkCredential;
        }
        else if (this.HttpsProxyPort == String.Empty && this.HttpsProxyAddress != String.Empty)
        {
          iWebProxy = new WebProxy(this.HttpsProxyAddress);
          iWebProxy.Credentials = this.NetworkCredential;
        }
        else
        {
          // No HTTP or HTTPS address is set, so an empty proxy is returned and requests go direct.
          iWebProxy = GlobalProxySelection.GetEmptyWebProxy();
        }

        return iWebProxy;
      }

    }

    private NetworkCredential NetworkCredential
    {
      get
      {
        // Credentials are attached only when the account is enabled. Otherwise null is returned
        // and the proxy gets no credentials.
        if (this.EnableProxyAccount)
          return new NetworkCredential(this.ProxyUser, this.ProxyPassword);
        else
          return null;
      }
    }

    public string HttpProxyAddress
    {
      get
      {
        return httpproxyadr;
      }
      set
      {
        httpproxyadr = value;
      }
    }
    public string HttpProxyPort
    {
      get
      {
        return httpproxyport;
      }
      set
      {
        httpproxyport = value;
      }
    }

    public string HttpsProxyAddress
    {
      get
      {
        return httpsproxyadr;
      }
      set
      {
        httpsproxyadr = value;
      }
    }
    public string HttpsProxyPort
    {
      get
      {
        return httpsproxyport;
      }
      set
      {
        httpsproxyport = value;
      }
    }

    public string Socks4ProxyAddress
    {
      get
      {
        return socks4proxyadr;
      }
      set
      {
        socks4proxyadr = value;
      }
    }
    public string Socks4ProxyPort
    {
      get
      {
        return socks4proxyport;
      }
      set
      {
        socks4proxyport = value;
      }
    }

    public string Socks5ProxyAddress
    {
      get
      {
        return socks5proxyadr;
      }
      set
      {
        socks5proxyadr = value;
      }
    }
    public string Socks5ProxyPort
    {
      get
      {
        return socks5proxyport;
      }
      set
      {
        socks5proxyport = value;
      }
    }

    public string ProxyUser
    {
      get
      {
        return proxyuser;
      }
      set
      {
        proxyuser = value;
      }
    }

    public string ProxyPassword
    {
      get
      {
        return proxypswrd;
      }
      set
      {
        proxypswrd = value;
      }
    }

    public bool EnableProxyAccount
    {
      get
      {
        return this.enableproxyact;
      }
      set
      {
        this.enableproxyact = value;
      }
    }

    public bool PreviousSModeLeaf
    {
      get
      {
        return this.previousSModeLeaf;
      }
      set
      {
        // The comparison changes nothing in effect: setting the same value is a no-op, and no
        // event is raised here.
        if (this.previousSModeLeaf != value)
        {
          this.previousSModeLeaf = value;
        }
      }
    }

    public bool PreviousSModeService
    {
      get
      {
        return this.previousSModeService;
      }
      set
      {
        if (this.previousSModeService != value)
        {
          this.previousSModeService = value;
        }
      }
    }

    /// <summary>
    /// Encryption Value.
    /// </summary>
    public bool Encryption
    {
      get
      {
        // Only the exact value 1 reads as true. The setter always stores 1 or 0.
        if (this.intEncryption == 1)
          return true;
        else
          return false;
      }
      set
      {
        if (value == true)
          this.intEncryption = 1;
        else
          this.intEncryption = 0;
      }
    }

    public bool EnableFireWall
    {
      get
      {
        return this.enableFireWall;
      }
      set
      {
        this.enableFireWall = value;
      }
    }

    public bool EnableNotificatioin
    {
      get
      {
        return this.enableNotificatioin;
      }
      set
      {
        if (this.enableNotificatioin != value)
        {
          this.enableNotificatioin = value;
        }
      }
    }

    public bool EnableRescanDevLst
    {
      get
      {
        return enableRescanDevLst;
      }
      set
      {
        if (this.enableRescanDevLst != value)
        {
          this.enableRescanDevLst = value;
        }
      }
    }

    public bool EnableReuseConn
    {
      get
      {
        return this.enableReuseConn;
      }
      set
      {
        if (this.enableReuseConn != value)
        {
          this.enableReuseConn = value;
        }
      }
    }

    /// <summary>
    /// Backing delegate for Changed, combined and removed by hand in the accessors. SaveOptions is
    /// the only place that invokes it.
    /// </summary>
    private OptionsEvent changedHandlers;
    public virtual event OptionsEvent Changed
    {
      add { changedHandlers = (OptionsEvent)Delegate.Combine(changedHandlers, value); }
      remove { changedHandlers = (OptionsEvent)Delegate.Remove(changedHandlers, value); }
    }

    #endregion
  }

  /// <summary>
  /// Static helpers that read typed values from a Hashtable of string values and fall back to a
  /// caller-given default.
  /// </summary>
  public abstract class PropertyHelper
  {
    public static string GetString(Hashtable props, string key, string dflt)
    {
      string value = null;
      if (props != null)
      {
        // "as string" yields null when the key is missing or the stored value is not a string, and
        // both cases return dflt.
        value = props[(key)] as string;
      }

      if (value == null)
      {
        return dflt;
      }

      return value;
    }

    public static bool GetBoolean(Hashtable props, string key, bool dflt)
    {
      // A null table, a missing key or a non-string value keeps dflt. Example: "TRUE" gives true,
      // while "yes" fails Boolean.Parse and gives dflt.
      bool value = dflt;

      if (props != null)
      {
        string strvalue = props[(key)] as string;
        if (strvalue != null)
        {
          try
          {
            value = Boolean.Parse(strvalue);
          }
          catch
          {
            value = dflt;
          }
        }
      }

      return value;
    }
  }
}
