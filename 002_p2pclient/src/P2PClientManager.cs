/*
 * Wraps the native peer-to-peer library lnp2pnative.dll behind one shared manager object, plus
 * string and integer constants used as parameter names and values. Callers get the manager through
 * GetInstance, call Init, set global parameters with SetParam, then call Start with listener
 * structures. Start copies those structures into unmanaged memory and keeps them until Stop or
 * Dispose frees them. While the started flag is set, connection, route-rule and address calls
 * forward to the native exports, and each opening call copies its progress handler into memory
 * that is freed when the call returns. The packet calls and the parameter setters forward without
 * checking the flag.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace p2pclient
{
	/// <summary>
	/// Signature of the callback handed to native code by the route-rule overloads; the buffer
	/// arrives as a raw pointer plus a byte count, so a handler must copy it out, for example with
	/// Marshal.Copy, before using it as a managed array.
	/// </summary>
	public delegate void IncomingPacketProc(IntPtr pbuf, int nbytes, string peerName);
	/// <summary>
	/// Same shape as IncomingPacketProc; only the AddRouteRule overload that takes both callbacks
	/// passes it to native code.
	/// </summary>
	public delegate void OutgoingPacketProc(IntPtr pbuf, int nbytes, string peerName);

	/// <summary>
	/// Passed by value to the licensed Start overload, which copies its fields, in declaration
	/// order, into unmanaged memory for the native start call.
	/// </summary>
	public struct P2PLicense
	{
	    public int id;
	    public string str;
	}

	public class P2PClientManager : IDisposable
	{
	    #region routing rule direction enumeration
	    /// <summary>
	    /// Values for the direction argument of AddRouteRule and DelRouteRule.
	    /// </summary>
	    public static int ROUTER_OUTDIRECTION = 0; /* OUTGOING */
	    public static int ROUTER_INDIRECTION = 1;  /* ICOMING */
	    public static string ROUTER_PEER_IP = "ppip";
		
		/// <summary>
		/// Protocol arguments for route rules use the standard IP protocol numbers: 6 for TCP, 17
		/// for UDP and 1 for ICMP.
		/// </summary>
		public static int PROTOCOL_TCP = 6;
		public static int PROTOCOL_UDP = 17;
		public static int PROTOCOL_ICMP = 1;
	    #endregion
	
	    #region P2PClient parameter names
		/// <summary>
		/// Names accepted by SetParam, which passes them to the native library unchanged.
		/// </summary>
		public static string PARAM_DEBUG = "debug";
		public static string PARAM_BASEDIR = "base_dir"; 
		public static string PARAM_SERVER_HOST = "server_host";
		public static string PARAM_PEER_HOST = "peer_host";
	    public static string PARAM_PEER_PORT = "peer_port";
	    public static string PARAM_EVENT_HOST = "event_host";
	    public static string PARAM_EVENT_PORT = "event_port";
	    
	    /* for the PARAM_DEBUG configration parameter */
		public static int DEBUG_MESG = 0;
		public static int DEBUG_INFO = 1;
		public static int DEBUG_WARN = 2;
		public static int DEBUG_FAIL = 3;
		public static int DEBUG_NONE = 4;
		
		/* proxy configuration */
		public static string PARAM_PROXY_TYPE = "proxy_type";	
		/// <summary>
		/// Integer values for PARAM_PROXY_TYPE, to be passed with the int overload of SetParam.
		/// </summary>
		public static int PROXY_TYPE_SOCK4 = 1;
		public static int PROXY_TYPE_SOCK5 = 2;
		public static int PROXY_TYPE_HTTP = 3;
		public static string PARAM_PROXY_HOST = "proxy_host";	
		public static string PARAM_PROXY_PORT = "proxy_port";
		public static string PARAM_PROXY_USER = "proxy_user";	
		public static string PARAM_PROXY_PASSWORD = "proxy_password";
	    #endregion
	    
	    #region P2PClient peer parameter names
	    /// <summary>
	    /// Names in this region go through SetP2PParam, which calls a different native setter than
	    /// SetParam.
	    /// </summary>
	    public static string P2PPARAM_ENCRYPTION = "encryption";	
		public static string P2PPARAM_ENCRYPTION_TYPE = "encryption_type";
		/// <summary>
		/// Integer values meant for P2PPARAM_ENCRYPTION_TYPE through the int overload of
		/// SetP2PParam.
		/// </summary>
		public static int ENCRYPTION_TYPE_NONE = 0;/* no encryption */
	    public static int ENCRYPTION_TYPE_DES = 1;
	    public static int ENCRYPTION_TYPE_AES = 2;
	    /* set true for forcing the adapter(device) scan, or false(default) for 
         * storing current state and using the state without rescan
         */
	    public static string P2PPARAM_RESCAN_DEVS = "rescan_devices";
	    /* set true for storing and using arp entries in ARP table, or false(default) 
         * for ignoring ARP table
         */
	    public static string P2PPARAM_ARP_SET = "arp_set";
	    /* select the way of reusing a connection, 0:default, 1:method 1, 2:method 2 */
	    public static string P2PPARAM_REUSE_CONNECTION_METHOD = "reuse_connection_method"; 
	    /* it is used to identify whether the device is associated with vendors' 
         * firewall or not. such as "zyxel", "motorola", "actiontec"
         */
	    public static string P2PPARAM_FW_NAME = "firewall_name";
	    /* it is used to figure out which model of vendors' firewall is used */
	    public static string P2PPARAM_FW_MODEL = "firewall_model";
	    /* it is used to count how many firewalls exist between source and destination */
	    public static string P2PPARAM_FW_NUM = "num_firewalls";
	    /* it identifies the port number to which the device associated with vendors' firewall is binded */
	    public static string P2PPARAM_FWD_PORT = "forward_port";
	    /* connection link responds to reverse direction */
	    public static string P2PPARAM_CONNECTION_REVERSE = "connection_reverse";
	    /* connection tries. */
	    public static string P2PPARAM_NUM_CONNECTION_TRIES = "num_connection_tries";
	    /* appended data for making a connection. */
	    public static string P2PPARAM_CONNECTION_CHECK_DATA = "connection_check_data";
	    /* number of connection check data. */
	    public static string P2PPARAM_CONNECTION_DATA_NUM = "connection_data_num";   
	    #endregion
	    
	    #region P2PClient state
	    public static int TERMINATE_STOP = 0;
	    public static int TERMINATE_LOGGED_IN = 1;
	    #endregion
	    
	    #region Vender related firewall Information
	    public static string FIREWALL_ACTIONTEC = "ACTIONTEC"; /* Actiontec */
	    #endregion
	    
	    #region P2PClient Connection
	    /// <summary>
	    /// Values for the mtype argument of the OpenConn overloads that take one; 0 selects the
	    /// default type.
	    /// </summary>
	    public static int DEFAULT_MTYPE_P2PCONN = 0;    /* default */
		public static  int TCP_MTYPE_P2PCONN = 1;
		public static  int UDP_MTYPE_P2PCONN = 2;
		#endregion
	    
	    /// <summary>
	    /// Every native entry point lives in lnp2pnative.dll and is resolved on its first call, so
	    /// a missing library shows up as a DllNotFoundException from whichever wrapper runs first.
	    /// </summary>
	    [DllImport("lnp2pnative.dll", EntryPoint = "init_p2p_native", CallingConvention = CallingConvention.StdCall )]
		private static extern int init_p2p();
		
		[DllImport("lnp2pnative.dll", EntryPoint = "destroy_p2p_native", CallingConvention = CallingConvention.StdCall )]
		private static extern void destroy_p2p();
		
		[DllImport("lnp2pnative.dll", EntryPoint = "set_param_strn_p2p_native", CallingConvention = CallingConvention.StdCall )]
		private static extern void set_param_strn_p2p(string name, string val);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "set_param_intn_p2p_native", CallingConvention = CallingConvention.StdCall )]
		private static extern void set_param_intn_p2p(string name, int val);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "cleanup_param_all_p2p_native", CallingConvention = CallingConvention.StdCall )]
		private static extern void cleanup_param_all_p2p();
		
		/// <summary>
		/// The only import that marks its strings LPStr explicitly; the others rely on the default
		/// string marshaling.
		/// </summary>
		[DllImport("lnp2pnative.dll", EntryPoint = "start_p2p_alstnr_native", CallingConvention = CallingConvention.StdCall )]
		private static extern int start_p2p_alstnr([MarshalAs(UnmanagedType.LPStr)] string name, [MarshalAs(UnmanagedType.LPStr)] string passwd, IntPtr p2pListener, IntPtr p2pAdapterListener);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "start_p2p_alstnr_lkey_native", CallingConvention = CallingConvention.StdCall )]
		private static extern int start_p2p_alstnr_lkey(string name, string passwd, IntPtr p2pLicense, IntPtr p2pListener, IntPtr p2pAdapterListener);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "stop_p2p_native", CallingConvention = CallingConvention.StdCall )]
		private static extern void stop_p2p();
		
		/// <summary>
		/// Declared without a calling convention, so it uses the platform default; the
		/// StringBuilder serves as the buffer the native call writes the address text into.
		/// </summary>
		[DllImport("lnp2pnative.dll", EntryPoint = "get_ip_p2p_native")]
		private static extern int get_ip_p2p(StringBuilder ip);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "set_p2pparam_strn_p2p_native", CallingConvention = CallingConvention.StdCall )]
		private static extern void set_p2pparam_strn_p2p(string name, string val);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "set_p2pparam_intn_p2p_native", CallingConvention = CallingConvention.StdCall )]
		private static extern void set_p2pparam_intn_p2p(string name, int val);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "open_p2pconn_native", CallingConvention = CallingConvention.StdCall )]
		private static extern int open_p2pconn(string peer_name, IntPtr p2pConnPgrsHndlr);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "open_mtype_p2pconn_native", CallingConvention = CallingConvention.StdCall )]
		private static extern int open_mtype_p2pconn(string peer_name, int mtype, IntPtr p2pConnPgrsHndlr);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "open_enc_p2pconn_native", CallingConvention = CallingConvention.StdCall )]
		private static extern int open_enc_p2pconn(string peer_name, int enctype, IntPtr p2pConnPgrsHndlr);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "open_enc_mtype_p2pconn_native", CallingConvention = CallingConvention.StdCall )]
		private static extern int open_enc_mtype_p2pconn(string peer_name, int enctype, int mtype, IntPtr p2pConnPgrsHndlr);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "open_adata_p2pconn_native", CallingConvention = CallingConvention.StdCall )]
		private static extern int open_adata_p2pconn(string peer_name, string adata, IntPtr p2pConnPgrsHndlr);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "open_adata_mtype_p2pconn_native", CallingConvention = CallingConvention.StdCall )]
		private static extern int open_adata_mtype_p2pconn(string peer_name, string adata, int mtype, IntPtr p2pConnPgrsHndlr);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "open_enc_adata_p2pconn_native", CallingConvention = CallingConvention.StdCall )]
		private static extern int open_enc_adata_p2pconn(string peer_name, int enctype, string adata, IntPtr p2pConnPgrsHndlr);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "open_enc_adata_mtype_p2pconn_native", CallingConvention = CallingConvention.StdCall )]
		private static extern int open_enc_adata_mtype_p2pconn(string peer_name, int enctype, string adata, int mtype, IntPtr p2pConnPgrsHndlr);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "open_named_p2pconn_native", CallingConvention = CallingConvention.StdCall )]
		private static extern int open_named_p2pconn(string peer_name, string nconn, IntPtr p2pConnPgrsHndlr);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "reject_named_p2pconn_native", CallingConvention = CallingConvention.StdCall )]
		private static extern int reject_named_p2pconn(string peer_name, string nconn, string str);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "close_p2pconn_native", CallingConvention = CallingConvention.StdCall )]
		private static extern int close_p2pconn(string peer_name);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "get_ip_p2pconn_native")]
		private static extern int get_ip_p2pconn(string peer_name, StringBuilder ip);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "apply_route_rules_p2p_native", CallingConvention = CallingConvention.StdCall )]
		private static extern void apply_route_rules_p2p(bool rrules);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "add_route_rule_p2p_native", CallingConvention = CallingConvention.StdCall )]
		private static extern int add_route_rule_p2p(string src, int src_port, string dst, int dst_port, int protocol, int direction, string peer_name);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "add_route_rule_inproc_p2p_native", CallingConvention = CallingConvention.StdCall )]
		private static extern int add_route_rule_inproc_p2p(string src, int src_port, string dst, int dst_port, int protocol, int direction, string peer_name, IncomingPacketProc inpktproc);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "add_route_rule_inoutproc_p2p_native", CallingConvention = CallingConvention.StdCall )]
		private static extern int add_route_rule_inoutproc_p2p(string src, int src_port, string dst, int dst_port, int protocol, int direction, string peer_name, IncomingPacketProc inpktproc, OutgoingPacketProc outpktproc);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "del_route_rule_p2p_native", CallingConvention = CallingConvention.StdCall )]
		private static extern int del_route_rule_p2p(string src, int src_port, string dst, int dst_port, int protocol, int direction, string peer_name);
		
		/// <summary>
		/// A byte array is passed as a pointer to its elements with the length given separately, so
		/// length must not exceed data.Length.
		/// </summary>
		[DllImport("lnp2pnative.dll", EntryPoint = "send_p2ppkt_native", CallingConvention = CallingConvention.StdCall )]
		private static extern void send_p2ppkt(byte [] data, int length);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "send_peer_p2ppkt_native", CallingConvention = CallingConvention.StdCall )]
		private static extern void send_peer_p2ppkt(string peer_name, byte [] data, int length);
		
		[DllImport("lnp2pnative.dll", EntryPoint = "recv_p2ppkt_native", CallingConvention = CallingConvention.StdCall )]
		private static extern void recv_p2ppkt(string peer_name, byte [] data, int length);
	    
	    /// <summary>
	    /// Set by Start and cleared by Init, Destroy and Stop; the connection, address and routing
	    /// wrappers check it and return early without calling native code.
	    /// </summary>
	    protected bool isp2pStarted = false;
	    /// <summary>
	    /// Single shared instance, created lazily by GetInstance.
	    /// </summary>
	    private static P2PClientManager manager = null;
	    /// <summary>
	    /// Unmanaged copies made by Start and handed to the native start call; each stays allocated
	    /// until ReleaseP2PCallBacks frees it and resets it to IntPtr.Zero, which marks it as free.
	    /// </summary>
	    protected IntPtr addrP2PLicense = IntPtr.Zero;
        protected IntPtr addrP2PListener = IntPtr.Zero;
        protected IntPtr addrP2PAdapterListener = IntPtr.Zero;
	
	    /// <summary>
	    /// Private, so instances come only from GetInstance.
	    /// </summary>
	    private P2PClientManager()
	    {

	    }
	
	    /// <summary>
	    /// Runs at collection and frees any unmanaged copies Start left allocated; because
	    /// ReleaseP2PCallBacks resets the pointers, running it after an explicit Dispose frees
	    /// nothing twice.
	    /// </summary>
	    ~P2PClientManager()
	    {
	    	Dispose();
	    }
	
	    /// <summary>
	    /// Creates the manager on the first call and returns that same object afterwards; nothing
	    /// resets the field, so Dispose does not lead to a new instance.
	    /// </summary>
	    public static P2PClientManager GetInstance()
	    {
	    	if(manager == null)
	    	{
	    		manager = new P2PClientManager();
	    	}
	    	return manager;
	    }
	
	    /// <summary>
	    /// Clears the started flag before initializing, so the connection wrappers refuse work
	    /// until Start runs; returns the native result unchanged.
	    /// </summary>
	    public int Init()
	    {
	    	isp2pStarted = false;
	        return init_p2p();
	    }
	
	    /// <summary>
	    /// Clears the flag and tears down the native library; the unmanaged copies made by Start
	    /// are not freed here but in Stop or Dispose.
	    /// </summary>
	    public void Destroy()
	    {
	    	isp2pStarted = false;
	        destroy_p2p();
	    }
	
	    /// <summary>
	    /// Static, so it needs no instance; it forwards straight to the native setter without
	    /// checking the started flag.
	    /// </summary>
	    public static void SetParam(string name, string val)
	    {
	        set_param_strn_p2p(name, val);
	    }
	
	    public static void SetParam(string name, int val)
	    {
	        set_param_intn_p2p(name, val);
	    }
	
	    public static void CleanupParam()
	    {
	        cleanup_param_all_p2p();
	    }

	    /// <summary>
	    /// Copies both listener structures into fresh unmanaged blocks and passes their addresses
	    /// to the native start call. The addresses are kept in fields so Stop or Dispose can free
	    /// the blocks later. Returns the native result unchanged.
	    /// </summary>
	    public int Start(string name, string passwd, P2PListener p2pListener, P2PAdapterListener p2pAdapterListener)
        {
	        try
	        {
                this.addrP2PListener = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(P2PListener)));
                // fDeleteOld is false because the block was just allocated and holds no earlier
                // structure whose fields would need freeing.
                Marshal.StructureToPtr(p2pListener, this.addrP2PListener, false);
                
                this.addrP2PAdapterListener = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(P2PAdapterListener)));
                Marshal.StructureToPtr(p2pAdapterListener, this.addrP2PAdapterListener, false);
            
	            return start_p2p_alstnr(name, passwd, addrP2PListener, addrP2PAdapterListener);
		    }
	        finally 
	        {
                isp2pStarted = true;
            }
        }
        
	    /// <summary>
	    /// Same flow as the other Start, plus the license structure copied into a third unmanaged
	    /// block that ReleaseP2PCallBacks also frees.
	    /// </summary>
	    public int Start(string name, string passwd, P2PLicense p2pLicense, P2PListener p2pListener, P2PAdapterListener p2pAdapterListener)
        {
	        try
	        {
                this.addrP2PLicense = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(P2PLicense)));
                Marshal.StructureToPtr(p2pLicense, this.addrP2PLicense, false);
                
                this.addrP2PListener = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(P2PListener)));
                Marshal.StructureToPtr(p2pListener, this.addrP2PListener, false);
                
                this.addrP2PAdapterListener = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(P2PAdapterListener)));
                Marshal.StructureToPtr(p2pAdapterListener, this.addrP2PAdapterListener, false);
            
	            return start_p2p_alstnr_lkey(name, passwd, addrP2PLicense, addrP2PListener, addrP2PAdapterListener);
		    }
	        finally 
	        {
                isp2pStarted = true;
            }
        }

	    /// <summary>
	    /// Stops the native session before freeing the blocks from Start, so the listener addresses
	    /// stay valid for as long as the session holds them; the finally block still frees them and
	    /// clears the flag if stop_p2p throws.
	    /// </summary>
	    public void Stop()
        {
	        try
	        {
	            stop_p2p();
	        }
	        
	        finally 
	        {
                ReleaseP2PCallBacks();
	            isp2pStarted = false;
	        }
        }
        	
	    /// <summary>
	    /// Returns string.Empty when not started, null when the native call returns a negative
	    /// value, and otherwise the text written into the builder, so callers must handle both an
	    /// empty and a null result.
	    /// </summary>
	    public string GetIp()
	    {
	    	if(!isp2pStarted)
	    	{
	    		return string.Empty;
	    	}
	        string hostIp = null;
	        StringBuilder sb = new StringBuilder();
	        int nRetVal = get_ip_p2p(sb);
	        if(nRetVal >= 0)
	        {
	            hostIp = sb.ToString();
	        }
	        return hostIp;
	    }

	    /// <summary>
	    /// Instance methods that, like SetParam, forward without checking the started flag.
	    /// </summary>
	    public void SetP2PParam(string name, string val)
        {
	        set_p2pparam_strn_p2p(name, val);
        }

	    public void SetP2PParam(string name, int val)
        {
	        set_p2pparam_intn_p2p(name, val);
        }

	    /// <summary>
	    /// Returns -1 without calling native code when Start has not run. Otherwise it copies the
	    /// progress handler into unmanaged memory, passes that address to the native open call and
	    /// returns the native result.
	    /// </summary>
	    public int OpenConn(string peerName, P2PConnPgrsHandler p2pConnPgrsHndlr)
	    {
	    	if(!isp2pStarted)
	    	{
	    		return -1;
	    	}
	        // Starting at IntPtr.Zero lets the finally block tell whether AllocHGlobal succeeded
	        // before it frees anything.
	        IntPtr ptrHdlr = IntPtr.Zero;
            try
            {
                ptrHdlr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(P2PConnPgrsHandler)));
                Marshal.StructureToPtr(p2pConnPgrsHndlr, ptrHdlr, false);

                return open_p2pconn(peerName, ptrHdlr);
            }
            finally
            {
                // Freed in finally once the native call returns or throws, so each open call
                // allocates and releases its own block.
                if (ptrHdlr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptrHdlr);
                }
            }
	    }
	    
	    /// <summary>
	    /// Same flow as the first OpenConn, with a connection type from the *_MTYPE_P2PCONN values
	    /// added.
	    /// </summary>
	    public int OpenConn(string peerName, int mtype, P2PConnPgrsHandler p2pConnPgrsHndlr)
	    {
	    	if(!isp2pStarted)
	    	{
	    		return -1;
	    	}
	        IntPtr ptrHdlr = IntPtr.Zero;
            try
            {
                ptrHdlr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(P2PConnPgrsHandler)));
                Marshal.StructureToPtr(p2pConnPgrsHndlr, ptrHdlr, false);

                return open_mtype_p2pconn(peerName, mtype, ptrHdlr);
            }
            finally
            {
                if (ptrHdlr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptrHdlr);
                }
            }
	    }
	    
	    /// <summary>
	    /// Named differently because OpenConn(string, int, P2PConnPgrsHandler) already takes mtype
	    /// as its int argument, and C# cannot have a second overload with the same parameter types.
	    /// </summary>
	    public int OpenEnctypeConn(string peerName, int enctype, P2PConnPgrsHandler p2pConnPgrsHndlr)
	    {
	    	if(!isp2pStarted)
	    	{
	    		return -1;
	    	}
	        IntPtr ptrHdlr = IntPtr.Zero;
            try
            {
                ptrHdlr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(P2PConnPgrsHandler)));
                Marshal.StructureToPtr(p2pConnPgrsHndlr, ptrHdlr, false);

                return open_enc_p2pconn(peerName, enctype, ptrHdlr);
            }
            finally
            {
                if (ptrHdlr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptrHdlr);
                }
            }
	    }
	    
	    /// <summary>
	    /// Passes both the encryption type and the connection type to native code, in the order
	    /// enctype then mtype.
	    /// </summary>
	    public int OpenConn(string peerName, int enctype, int mtype, P2PConnPgrsHandler p2pConnPgrsHndlr)
	    {
	    	if(!isp2pStarted)
	    	{
	    		return -1;
	    	}
	        IntPtr ptrHdlr = IntPtr.Zero;
            try
            {
                ptrHdlr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(P2PConnPgrsHandler)));
                Marshal.StructureToPtr(p2pConnPgrsHndlr, ptrHdlr, false);

                return open_enc_mtype_p2pconn(peerName, enctype, mtype, ptrHdlr);
            }
            finally
            {
                if (ptrHdlr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptrHdlr);
                }
            }
	    }

	    /// <summary>
	    /// Forwards appData as a string alongside the peer name, with the same started check and
	    /// handler copying.
	    /// </summary>
	    public int OpenConn(string peerName, string appData, P2PConnPgrsHandler p2pConnPgrsHndlr)
	    {
	    	if(!isp2pStarted)
	    	{
	    		return -1;
	    	}
	        IntPtr ptrHdlr = IntPtr.Zero;
            try
            {
                ptrHdlr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(P2PConnPgrsHandler)));
                Marshal.StructureToPtr(p2pConnPgrsHndlr, ptrHdlr, false);

                return open_adata_p2pconn(peerName, appData, ptrHdlr);
            }
            finally
            {
                if (ptrHdlr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptrHdlr);
                }
            }
	    }
	    
	    public int OpenConn(string peerName, string appData, int mtype, P2PConnPgrsHandler p2pConnPgrsHndlr)
	    {
	    	if(!isp2pStarted)
	    	{
	    		return -1;
	    	}
	        IntPtr ptrHdlr = IntPtr.Zero;
            try
            {
                ptrHdlr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(P2PConnPgrsHandler)));
                Marshal.StructureToPtr(p2pConnPgrsHndlr, ptrHdlr, false);

                return open_adata_mtype_p2pconn(peerName, appData, mtype, ptrHdlr);
            }
            finally
            {
                if (ptrHdlr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptrHdlr);
                }
            }
	    }
	    
	    /// <summary>
	    /// The compiler picks between this overload and the previous one by argument order:
	    /// OpenConn(peer, 2, "x", h) lands here, while OpenConn(peer, "x", 2, h) lands on the
	    /// appData-then-mtype overload.
	    /// </summary>
	    public int OpenConn(string peerName, int enctype, string appData, P2PConnPgrsHandler p2pConnPgrsHndlr)
	    {
	    	if(!isp2pStarted)
	    	{
	    		return -1;
	    	}
	        IntPtr ptrHdlr = IntPtr.Zero;
            try
            {
                ptrHdlr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(P2PConnPgrsHandler)));
                Marshal.StructureToPtr(p2pConnPgrsHndlr, ptrHdlr, false);

                return open_enc_adata_p2pconn(peerName, enctype, appData, ptrHdlr);
            }
            finally
            {
                if (ptrHdlr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptrHdlr);
                }
            }
	    }
	    
	    /// <summary>
	    /// Widest variant: encryption type, string data and connection type together.
	    /// </summary>
	    public int OpenConn(string peerName, int enctype, string appData, int mtype, P2PConnPgrsHandler p2pConnPgrsHndlr)
	    {
	    	if(!isp2pStarted)
	    	{
	    		return -1;
	    	}
	        IntPtr ptrHdlr = IntPtr.Zero;
            try
            {
                ptrHdlr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(P2PConnPgrsHandler)));
                Marshal.StructureToPtr(p2pConnPgrsHndlr, ptrHdlr, false);

                return open_enc_adata_mtype_p2pconn(peerName, enctype, appData, mtype, ptrHdlr);
            }
            finally
            {
                if (ptrHdlr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptrHdlr);
                }
            }
	    }

	    /// <summary>
	    /// Opens a connection identified by the conn name, with the same started check and handler
	    /// copying as OpenConn.
	    /// </summary>
	    public int OpenNamedConn(string peerName, string conn, P2PConnPgrsHandler p2pConnPgrsHndlr)
	    {
	    	if(!isp2pStarted)
	    	{
	    		return -1;
	    	}
	        IntPtr ptrHdlr = IntPtr.Zero;
            try
            {
                ptrHdlr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(P2PConnPgrsHandler)));
                Marshal.StructureToPtr(p2pConnPgrsHndlr, ptrHdlr, false);

                return open_named_p2pconn(peerName, conn, ptrHdlr);
            }
            finally
            {
                if (ptrHdlr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptrHdlr);
                }
            }
	    }

	    /// <summary>
	    /// No handler is involved, so the three strings go straight to the native export.
	    /// </summary>
	    public int RejectNamedConn(string peerName, string conn, string str)
	    {
	    	if(!isp2pStarted)
	    	{
	    		return -1;
	    	}
            return reject_named_p2pconn(peerName, conn, str);
	    }

	    /// <summary>
	    /// Unlike the open and routing wrappers, which return -1, this returns 0 when Start has not
	    /// run.
	    /// </summary>
	    public int CloseConn(string peerName)
	    {
	    	if(!isp2pStarted)
	    	{
	    		return 0;
	    	}
            return close_p2pconn(peerName);
	    }

	    /// <summary>
	    /// Per-peer form of GetIp(), with the same empty-or-null results.
	    /// </summary>
	    public string GetIp(string peerName)
	    {
	    	if(!isp2pStarted)
	    	{
	    		return string.Empty;
	    	}
	        string hostIp = null;
	        StringBuilder sb = new StringBuilder();
	        int nRetVal = get_ip_p2pconn(peerName, sb);
	        if (nRetVal >= 0)
	        {
	            hostIp = sb.ToString();
	        }
	        return hostIp;
	    }
	    
	    /// <summary>
	    /// Does nothing before Start and has no return value to signal that the call was skipped.
	    /// </summary>
	    public  void ApplyRouteRules(bool rrules)
        {
	    	if(!isp2pStarted)
	    	{
	    		return;
	    	}
	    	apply_route_rules_p2p(rrules);
	    }
        
	    /// <summary>
	    /// Route-rule wrappers return -1 before Start; direction takes ROUTER_OUTDIRECTION or
	    /// ROUTER_INDIRECTION, and protocol takes an IP protocol number such as PROTOCOL_TCP.
	    /// </summary>
	    public int AddRouteRule(string src, int srcPort, string dst, int dstPort, int protocol, int direction, string peerName)
        {
	    	if(!isp2pStarted)
	    	{
	    		return -1;
	    	}
            return add_route_rule_p2p(src, srcPort, dst, dstPort, protocol, direction, peerName);
        }
	    
	    /// <summary>
	    /// Adds the rule together with an incoming-packet callback, handed to native code as a
	    /// function pointer.
	    /// </summary>
	    public int AddRouteRule(string src, int  srcPort, string dst, int dstPort, int protocol, int direction, string peerName, IncomingPacketProc inpktproc)
        {
	    	if(!isp2pStarted)
	    	{
	    		return -1;
	    	}
            return add_route_rule_inproc_p2p(src, srcPort, dst, dstPort, protocol, direction, peerName, inpktproc);
        }
	    
	    /// <summary>
	    /// Adds the rule with both callbacks, the incoming one first.
	    /// </summary>
	    public int AddRouteRule(string src, int srcPort, string dst, int dstPort, int protocol, int direction, string peerName, IncomingPacketProc inpktproc, OutgoingPacketProc outpktproc)
        {
	    	if(!isp2pStarted)
	    	{
	    		return -1;
	    	}
            return add_route_rule_inoutproc_p2p(src, srcPort, dst, dstPort, protocol, direction, peerName, inpktproc, outpktproc);
        }
	
	    /// <summary>
	    /// Takes the same seven values as the plain AddRouteRule overload.
	    /// </summary>
	    public int DelRouteRule(string src, int srcPort, string dst, int dstPort, int protocol, int direction, string peerName)
        {
	    	if(!isp2pStarted)
	    	{
	    		return -1;
	    	}
            return del_route_rule_p2p(src, srcPort, dst, dstPort, protocol, direction, peerName);
        }
	    
        /// <summary>
        /// The packet wrappers skip the started check and call native code directly.
        /// </summary>
        public void SendP2PPkt(string peerName, byte[] data, int length)
        {	           
            send_peer_p2ppkt(peerName, data, length);
        }

        /// <summary>
        /// Sends with no peer name, through a separate native export.
        /// </summary>
        public void SendP2PPkt(byte [] data, int length)
        {	           
            send_p2ppkt(data, length);
        }
        
        /// <summary>
        /// Because byte[] is blittable, the interop layer pins the array and passes its address, so
        /// whatever the native call writes into data is visible to the caller afterwards.
        /// </summary>
        public void RecvP2PPkt(string peerName, byte[] data, int length)
        {	           
            recv_p2ppkt(peerName, data, length);
        }
        
        /// <summary>
        /// Frees only the unmanaged copies made by Start; it neither stops the native session nor
        /// clears the started flag.
        /// </summary>
        public void Dispose()
		{
			ReleaseP2PCallBacks();
		}
		
		/// <summary>
		/// Frees each block at most once and sets its pointer to IntPtr.Zero, so later calls from
		/// Stop, Dispose or the finalizer free nothing twice.
		/// </summary>
		protected void ReleaseP2PCallBacks()
		{
		    try
		    {
		        if (this.addrP2PLicense != IntPtr.Zero)
		        {
		            Marshal.FreeHGlobal(this.addrP2PLicense);
		            this.addrP2PLicense = IntPtr.Zero;
		        }
		        if (this.addrP2PAdapterListener != IntPtr.Zero)
		        {
		            Marshal.FreeHGlobal(this.addrP2PAdapterListener);
		            this.addrP2PAdapterListener = IntPtr.Zero;
		        }
		        if (this.addrP2PListener != IntPtr.Zero)
		        {
		            Marshal.FreeHGlobal(this.addrP2PListener);
		            this.addrP2PListener = IntPtr.Zero;
		        }
		    }
		    catch
		    {   
		    }
		}
	}
}
