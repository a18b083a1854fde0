// Stands in for Leaf.DotnetWinpcap, the WinPcap wrapper assembly that 010 PacketRouter calls
// (Device, dotnetWinpCap, PacketHeader) and that can't be had. Only the members 010 calls are
// here, and each hands on to SharpPcap (NuGet) over the system's libpcap (Debian libpcap0.8;
// SharpPcap.dll.config maps its "wpcap" to libpcap.so.0.8 under Mono). Capturing and sending
// need root or CAP_NET_RAW.
using System;
using System.Collections;
using SharpPcap;
using SharpPcap.LibPcap;

namespace Leaf.DotnetWinpcap
{
	/// <summary>
	/// A capture device as pcap lists it.
	/// </summary>
	public class Device
	{
		private string name;
		private string description;
		private string address;

		internal Device(LibPcapLiveDevice device)
		{
			name = device.Name;
			// WinPcap always gives a description; libpcap gives none for plain interfaces.
			description = device.Description ?? String.Empty;
			address = String.Empty;
			foreach (PcapAddress a in device.Addresses)
			{
				if (a.Addr != null && a.Addr.ipAddress != null)
				{
					address = a.Addr.ipAddress.ToString();
					break;
				}
			}
		}

		public string Name
		{
			get { return name; }
		}

		public string Description
		{
			get { return description; }
		}

		/// <summary>
		/// The device's first IP address, or empty.
		/// </summary>
		public string Address
		{
			get { return address; }
		}
	}

	/// <summary>
	/// The header of a captured packet.
	/// </summary>
	public class PacketHeader
	{
	}

	/// <summary>
	/// One opened device: captures its frames (OnReceivePacket between StartListen and
	/// StopListen) and sends raw frames on it.
	/// </summary>
	public class dotnetWinpCap
	{
		public delegate void ReceivePacket(object sender, PacketHeader p, byte[] s);

		public event ReceivePacket OnReceivePacket;

		private LibPcapLiveDevice device = null;

		/// <returns>A Device for each device pcap lists.</returns>
		public static ArrayList FindAllDevs()
		{
			ArrayList devices = new ArrayList();
			foreach (LibPcapLiveDevice device in LibPcapLiveDeviceList.New())
				devices.Add(new Device(device));
			return devices;
		}

		/// <param name="flags">1 = promiscuous mode.</param>
		/// <param name="read_timeout">Milliseconds.</param>
		public bool Open(string source, int snaplen, int flags, int read_timeout)
		{
			try
			{
				device = LibPcapLiveDeviceList.New()[source];
				if (device == null)
					return false;
				DeviceConfiguration config = new DeviceConfiguration();
				config.Snaplen = snaplen;
				config.Mode = (flags & 1) != 0 ? DeviceModes.Promiscuous : DeviceModes.None;
				config.ReadTimeout = read_timeout;
				device.Open(config);
				device.OnPacketArrival += new PacketArrivalEventHandler(device_OnPacketArrival);
				return true;
			}
			catch (PcapException)
			{
				device = null;
				return false;
			}
		}

		/// <summary>
		/// The least number of bytes the driver gathers before handing packets over: a WinPcap
		/// setting that libpcap does not have, so it is never set here.
		/// </summary>
		public bool SetMinToCopy(int size)
		{
			return false;
		}

		public void StartListen()
		{
			device.StartCapture();
		}

		public void StopListen()
		{
			device.StopCapture();
		}

		public bool SendPacket(byte[] data)
		{
			try
			{
				device.SendPacket(data, data.Length);
				return true;
			}
			catch (PcapException)
			{
				return false;
			}
		}

		private void device_OnPacketArrival(object sender, PacketCapture e)
		{
			if (OnReceivePacket != null)
				OnReceivePacket(this, new PacketHeader(), e.Data.ToArray());
		}
	}
}
