/*
 * Bridges Ethernet frames between local capture adapters and the peers of a P2P client. init opens
 * every adapter except the one whose description contains "Leaf" and hooks each to its own
 * PacketSnifferAndInjector, and start then begins listening. A locally captured frame must pass
 * the filters and claim its source MAC for the capturing device; it then goes to the peer known
 * for its destination MAC, or through the send that names no peer. Frames from peers arrive
 * through the route rules, claim their source MAC for the peer side and are injected on each
 * device that owns, or does not yet own, the destination MAC.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices; //for Marshal
using Leaf.DotnetWinpcap;
using MivoRia.p2p.Share;
using LeafPluginManager.p2p.Plugin;
using p2pclient;

namespace Leaf.PacketRoutingPlugin 
{
	public class PacketRouter : Plugin
	{
		/// <summary>
		/// Locking on these static fields means every lock names the same string instance;
		/// MAC_OWNER_SET_LOCK serialises assignMacOwner and isMacOwner, which are called from the
		/// capture callbacks and from the peer receive callback.
		/// </summary>
		public static String MAC_OWNER_SET_LOCK = "MAC_OWNER_SET_LOCK";
		public static String ADD_FILTER_SET_LOCK = "ADD_FILTER_SET_LOCK";
		public static bool DEBUG = true;
		public ArrayList deviceList;
		private IncomingPacketProc inPktProc = null;
		private Hashtable deviceWinpcapMap;
		/// <summary>
		/// Maps a MAC string to whoever first sent from it: a device name for captured frames, or
		/// p2pDeviceDescription for frames from peers. Entries are only added, and init replaces
		/// the whole table.
		/// </summary>
		private Hashtable deviceMacOwnerMap;
		/// <summary>
		/// Maps a source MAC seen in a peer frame to that peer's name; only the first peer seen for
		/// a MAC is kept.
		/// </summary>
		private Hashtable peerMacAddressMap;
		private bool isInitCalled;
		private bool isStartCalled;
		private OrderedMap deviceMap;
		private ArrayList packetRoutingFilters;
		private long noOfPacketsProcessed = 0;
		private PacketRoutingFilter packetRoutingFilter;
		/// <summary>
		/// Returned by getInstance. The constructor overwrites it, so the most recently constructed
		/// router wins, and Destroy clears it so the next getInstance builds a new one.
		/// </summary>
		private static PacketRouter packetRouter = null;
		/// <summary>
		/// Adapters whose description contains this text are not opened, and the same text is
		/// recorded as the owner of MACs learned from peers.
		/// </summary>
		private string p2pDeviceDescription = "Leaf";

		[STAThread]
		private static void Main(string[] args)
		{
			// Two filters are added here, and canIProcessPacket accepts a frame when any active
			// filter accepts it, so the plain UDP filter alone lets every parsed UDP frame
			// through.
			packetRouter = getInstance();
			packetRouter.init();
			packetRouter.start();
			PacketRoutingFilter sourceFilter = packetRouter.addFilter();
			sourceFilter.setProtocol("udp");
			sourceFilter.setSourceIPAddress("0.0.0");
			sourceFilter.setOperand("and");
			sourceFilter.activate();
			PacketRoutingFilter udpFilter = packetRouter.addFilter();
			udpFilter.setProtocol("udp");
			udpFilter.activate();
		}

		public PacketRouter() : base()
		{
			packetRouter = this;
		}

		public static PacketRouter getInstance() 
		{
			if(packetRouter==null) 
			{
				packetRouter = new PacketRouter();
			}
			return packetRouter;
		}

		/// <summary>
		/// One instance is created per opened adapter, so the capture callback knows which device
		/// the frame came in on.
		/// </summary>
		private class PacketSnifferAndInjector
		{
			private PacketRouter packetRouter;
			private Device device;
			public PacketSnifferAndInjector(PacketRouter packetRouter,Device device)
			{
				this.packetRouter = packetRouter;
				this.device = device;
			}

			public void ReceivePacket(object sender, PacketHeader p,byte[] packet_Data)
			{
				if(!packetRouter.canIProcessPacket(packet_Data))
				{
					return;
				}
				// Bytes 6 to 11 hold the source MAC. Each byte is written in uppercase hex without
				// padding, so 00 1A 2B 0C 4D 5E becomes "0-1A-2B-C-4D-5E"; every MAC key in this
				// class uses this format.
				String macAddressSource = packet_Data[6].ToString("X") + "-" + packet_Data[7].ToString("X") + "-" + packet_Data[8].ToString("X") + "-" + packet_Data[9].ToString("X") + "-" + packet_Data[10].ToString("X") + "-" + packet_Data[11].ToString("X");
                // If the MAC is already owned by another device or by the peer side, the frame is
                // dropped, so only the first side to send from a MAC has its frames forwarded.
                bool isAssigned = packetRouter.assignMacOwner(macAddressSource,device.Name);
                if(isAssigned)
                {
					String macAddressDestination = packet_Data[0].ToString("X") + "-" + packet_Data[1].ToString("X") + "-" + packet_Data[2].ToString("X") + "-" + packet_Data[3].ToString("X") + "-" + packet_Data[4].ToString("X") + "-" + packet_Data[5].ToString("X");
					// A destination MAC learned from a peer frame is sent to that peer only;
					// otherwise the SendP2PPkt overload without a peer is used.
					String peer = packetRouter.getMacAddressPeer(macAddressDestination);
					packetRouter.noOfPacketsProcessed++;
					
					P2PClientManager p2pCliMgr = packetRouter.P2PCliMgr;
					if(peer!=null)
					{
						p2pCliMgr.SendP2PPkt(peer,packet_Data,packet_Data.Length);
						return ;
					}
					p2pCliMgr.SendP2PPkt(packet_Data,packet_Data.Length);
                }
			}
		}

        public override void Init(String basePath)
        {
        }

		public override void Begin()
		{
			packetRouter = getInstance();
			packetRouter.init();
			packetRouter.start();
			packetRoutingFilter = packetRouter.addFilter();
			packetRoutingFilter.setProtocol("udp");
			packetRoutingFilter.setSourceIPAddress("0.0.0.1");
			packetRoutingFilter.setOperand("and");
			packetRoutingFilter.activate();
		}

		/// <summary>
		/// Deactivating the only filter makes canIProcessPacket reject every frame before capture
		/// is stopped.
		/// </summary>
		public override void End()
		{
			packetRoutingFilter.deactivate();
			packetRouter.stop();
		}

		public override void Destroy()
		{
			packetRouter = null;
			packetRoutingFilter = null;
		}

        /// <summary>
        /// Must be called after init, which creates packetRoutingFilters. A new filter starts
        /// inactive and has no effect until activate is called on it.
        /// </summary>
        public PacketRoutingFilter addFilter()
        {
            PacketRoutingFilter packetRoutingFilter = new PacketRoutingFilter();
            lock(ADD_FILTER_SET_LOCK)
            {
                packetRoutingFilters.Add(packetRoutingFilter);
            }
			return packetRoutingFilter;
        }

		public void init() 
		{
			Console.WriteLine("Getting devices");
			deviceMap = new OrderedMap();

			// If the first call returns null, it is tried once more.
			deviceList = dotnetWinpCap.FindAllDevs();
			if(deviceList==null)
			{
				deviceList = dotnetWinpCap.FindAllDevs();
			}
			Console.WriteLine("Got devices");
			Console.WriteLine("deviceList count " + deviceList.Count);
			deviceWinpcapMap = new Hashtable();
			deviceMacOwnerMap = new Hashtable();
			peerMacAddressMap = new Hashtable();

			packetRoutingFilters = new ArrayList();
			inPktProc = new IncomingPacketProc(P2PInPktProc);

			// Ends up holding the index of the last device whose description matches, and that
			// entry is removed from deviceList after the loop.
			int iLeafDeviceIndex = -1;
			for(int i=0;i<deviceList.Count;i++) 
			{
				Device dev = (Device)deviceList[i];
				bool isLeafDevice = false;
				if(dev.Description.IndexOf(p2pDeviceDescription)!=-1)
				{
					iLeafDeviceIndex = i;
					isLeafDevice = true;
				}
				if(!isLeafDevice)
				{
					dotnetWinpCap winpcap = new dotnetWinpCap();
					Console.WriteLine("Opening adapter, description = " + dev.Description +" " + dev.Address);
					// An adapter that fails to open is skipped and never enters the maps, so it is
					// neither captured on nor sent to.
					bool openSuccessful = winpcap.Open(dev.Name,65536,1,250);
					if(!openSuccessful) 
					{
						Console.WriteLine("Unable to open the adapter" +dev.Name);
						continue;
					}

					// A failure here is only logged; the adapter is still used.
					bool retValue = winpcap.SetMinToCopy(60);
					if(!retValue) 
					{
						Console.WriteLine("Unable to set mintocopy");
					}
				
					PacketSnifferAndInjector packetSnifferAndInjector = new PacketSnifferAndInjector(this,dev);
	                // try to catch event
		            dotnetWinpCap.ReceivePacket pkthandle = new dotnetWinpCap.ReceivePacket(packetSnifferAndInjector.ReceivePacket);
			        winpcap.OnReceivePacket += pkthandle;

					// deviceWinpcapMap is what start and stop iterate, while deviceMap gives
					// P2PInPktProc an ordered list of devices to inject into.
					deviceWinpcapMap.Add(dev.Name,winpcap);
					deviceMap.Put(dev.Name,new DeviceInfo(dev,winpcap));
				}
			}
			if(iLeafDeviceIndex!=-1)
			{
				// The matching device was never opened or added to the maps, so only deviceList
				// needs the entry removed.
				deviceList.RemoveAt(iLeafDeviceIndex);
			}
			isInitCalled = true;
		}

		private dotnetWinpCap getAppropriateWinPcap(String deviceName)
		{
			return (dotnetWinpCap)deviceWinpcapMap[deviceName];
		}
		
		/// <summary>
		/// The first side to claim a MAC owns it. For an unknown MAC, deviceName is recorded and
		/// true is returned; after that, true comes back only for that same name. Example: a MAC
		/// first seen on device A, then sending on device B, returns false for B.
		/// </summary>
		private bool assignMacOwner(String macAddress,String deviceName)
		{
			lock(MAC_OWNER_SET_LOCK)
			{
				if(deviceMacOwnerMap.ContainsKey(macAddress))
				{
					String macOwner = (String)deviceMacOwnerMap[macAddress];
					if(macOwner.Equals(deviceName))
					{
						return true;
					}
					else 
					{
						return false;
					}
				}
				else
				{
					deviceMacOwnerMap.Add(macAddress,deviceName);
					return true;
				}
			}
		}

		/// <summary>
		/// A read-only form of assignMacOwner. An unknown MAC counts as owned by every device, so a
		/// frame to a MAC never seen as a source, such as a broadcast address, is sent on all
		/// devices.
		/// </summary>
		private bool isMacOwner(String macAddress,String deviceName)
		{
			lock(MAC_OWNER_SET_LOCK)
			{
				if(deviceMacOwnerMap.ContainsKey(macAddress))
				{
					String macOwner = (String)deviceMacOwnerMap[macAddress];
					if(macOwner.Equals(deviceName))
					{
						return true;
					}
					else 
					{
						return false;
					}
				}
				else
				{
					return true;
				}
			}
		}

		private String getMacAddressPeer(String macAddress)
		{
			return (String)peerMacAddressMap[macAddress];
		}

		public OrderedMap GetDeviceMap()
		{
			return deviceMap;
		}

		/// <summary>
		/// Does nothing unless init has run; otherwise starts listening on every opened adapter.
		/// </summary>
		public void start() 
		{
			if(!isInitCalled)
			{
				Console.WriteLine("Please call init() before calling start()");
				return;
			}
			
			ICollection winpcaps = deviceWinpcapMap.Values;
			IEnumerator enumerator = winpcaps.GetEnumerator();
			while(enumerator.MoveNext())
			{
				dotnetWinpCap winpcap = (dotnetWinpCap)enumerator.Current;
				winpcap.StartListen();
			}

			isStartCalled = true;
		}

		/// <summary>
		/// isStartCalled is not cleared, so stop can run again after a later start.
		/// </summary>
		public void stop()
		{
			if(!isStartCalled)
			{
				Console.WriteLine("Please call start() before calling stop()");
				return;
			}
			ICollection winpcaps = deviceWinpcapMap.Values;
			IEnumerator enumerator = winpcaps.GetEnumerator();
			while(enumerator.MoveNext())
			{
				dotnetWinpCap winpcap = (dotnetWinpCap)enumerator.Current;
				winpcap.StopListen();
			}
		}

		/// <summary>
		/// A frame passes when any filter accepts it; inactive filters always reject, and with no
		/// filters nothing passes.
		/// </summary>
		private bool canIProcessPacket(byte[] packet_data)
		{
			int noOfFilters = packetRoutingFilters.Count;
			for(int i=0;i<noOfFilters;i++)
			{
				PacketRoutingFilter packetRoutingFilter = (PacketRoutingFilter)packetRoutingFilters[i];
				if(packetRoutingFilter.isPacketValid(packet_data))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Opening a share in either direction installs the same three route rules for the peer,
		/// and either Close variant removes them.
		/// </summary>
		public override void OpenShare(Share share,String peername)
		{
			AddRulesShare(share,peername);
		}

		public override void CloseShare(Share share,String peername)
		{
			DeleteRulesShare(share,peername);
		}

		public override void OpenToShare(Share share, String peername)
		{
			AddRulesShare(share,peername);
		}

		public override void CloseToShare(Share share,String peername)
		{
			DeleteRulesShare(share,peername);
		}

		/// <summary>
		/// Installs one outbound rule and two inbound rules. The inbound rules pass inPktProc,
		/// which init creates, so peer frames matching them reach P2PInPktProc.
		/// </summary>
		private void AddRulesShare(Share share,String peername)
		{
			P2PClientManager p2pCliMgr = P2PCliMgr;
			// xbox live 
			p2pCliMgr.AddRouteRule("0.0.0.1",3074,"255.255.255.255",0,P2PClientManager.PROTOCOL_UDP,P2PClientManager.ROUTER_OUTDIRECTION,peername);

			p2pCliMgr.AddRouteRule("0.0.0.1",3074,"255.255.255.255",0,P2PClientManager.PROTOCOL_UDP,P2PClientManager.ROUTER_INDIRECTION,peername,inPktProc);

			p2pCliMgr.AddRouteRule("0.0.0.1",3074,"0.0.0.1",3074,P2PClientManager.PROTOCOL_UDP,P2PClientManager.ROUTER_INDIRECTION,peername,inPktProc);
		}

		/// <summary>
		/// Uses the same arguments as AddRulesShare, without the callback.
		/// </summary>
		private void DeleteRulesShare(Share share,String peername)
		{
			P2PClientManager p2pCliMgr = P2PCliMgr;
			// xbox live 
			p2pCliMgr.DelRouteRule("0.0.0.1",3074,"255.255.255.255",0,P2PClientManager.PROTOCOL_UDP,P2PClientManager.ROUTER_OUTDIRECTION,peername);
			p2pCliMgr.DelRouteRule("0.0.0.1",3074,"255.255.255.255",0,P2PClientManager.PROTOCOL_UDP,P2PClientManager.ROUTER_INDIRECTION,peername);

			p2pCliMgr.DelRouteRule("0.0.0.1",3074,"0.0.0.1",3074,P2PClientManager.PROTOCOL_UDP,P2PClientManager.ROUTER_INDIRECTION,peername);
		}
		
		private void P2PInPktProc(IntPtr pbuf,int nbytes,String peername)
		{
			// Both MAC addresses lie in the first 12 bytes, so shorter buffers are dropped.
			if(nbytes < 12)
			{
				return;
			}
			byte[] packet_data = new byte[nbytes];
			// The frame is copied out of the unmanaged buffer so it can be indexed and passed to
			// SendPacket.
			Marshal.Copy(pbuf,packet_data,0,nbytes);
			String macAddressSource = packet_data[6].ToString("X") + "-" + packet_data[7].ToString("X") + "-" + packet_data[8].ToString("X") + "-" + packet_data[9].ToString("X") + "-" + packet_data[10].ToString("X") + "-" + packet_data[11].ToString("X");
			// Remembers which peer a MAC sits behind, so later local frames addressed to it go
			// back to that peer only.
			if(!peerMacAddressMap.ContainsKey(macAddressSource))
			{
				peerMacAddressMap.Add(macAddressSource,peername);
			}
			// The peer side claims the source MAC under p2pDeviceDescription; if a local device
			// already owns it, the frame is dropped.
			bool isAssigned = packetRouter.assignMacOwner(macAddressSource,p2pDeviceDescription);
			if(isAssigned)
			{
				OrderedMap deviceMap = packetRouter.GetDeviceMap();
				int noOfDevices = deviceMap.Count();
				for(int i=0;i<noOfDevices;i++)
				{
					DeviceInfo deviceInfo = (DeviceInfo)deviceMap.Get(i);
					dotnetWinpCap winpcap = deviceInfo.Winpcap;
					String macAddressDestination = packet_data[0].ToString("X") + "-" + packet_data[1].ToString("X") + "-" + packet_data[2].ToString("X") + "-" + packet_data[3].ToString("X") + "-" + packet_data[4].ToString("X") + "-" + packet_data[5].ToString("X");
					String deviceName = deviceInfo.Device.Name;
					// Example: a destination MAC seen as a source only on device A goes out on A
					// alone, while an unknown MAC goes out on every device.
					if(packetRouter.isMacOwner(macAddressDestination,deviceName))
					{
						packetRouter.noOfPacketsProcessed++;
						winpcap.SendPacket(packet_data);
					}
				}
			}		
		}
	}
}
