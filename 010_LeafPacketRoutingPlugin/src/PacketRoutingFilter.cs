/*
 * Decides whether an Ethernet frame matches a configured rule. isPacketValid first parses the
 * frame as IPv4 carrying TCP or UDP, and takes addresses and ports only when every header length
 * check passes, otherwise leaving them null or zero. Each criterion that was set then votes match
 * or no match, and the votes are joined with AND or OR. The setters only store criteria, and a
 * filter rejects everything until activate is called.
 */
using System;
using System.Collections;

namespace Leaf.PacketRoutingPlugin
{
	public class PacketRoutingFilter
	{
        /// <summary>
        /// Offsets count bytes. The EtherType sits at 12 in a 14-byte Ethernet header, and IP, TCP
        /// and UDP offsets are measured from the start of their own header, with the _wd constants
        /// as the 4-byte word size; for example, ip_p_idx is 2*4+1 = 9.
        /// </summary>
        private const int eth_len = 14;
        private const int eth_p_idx = 12;
        private const ushort eth_p_ip = 0x0800; //EtherType ipv4
        private const int ip_wd = 4;
        private const int ip_len_idx = 0 * ip_wd;
        private const int ip_src_idx = 3 * ip_wd;
        private const int ip_dst_idx = 4 * ip_wd;
        private const int ip_p_idx = 2 * ip_wd + 1;
        private const byte ip_p_tcp = 6;
        private const byte ip_p_udp = 17;
        private const int tcp_wd = 4;
        private const int tcp_len_idx = 3 * tcp_wd;
        private const int tcp_sp_idx = 0;
        private const int tcp_dp_idx = 2;
        private const int udp_wd = 4;
        private const int udp_len_idx = 1 * udp_wd;
        private const int udp_sp_idx = 0;
        private const int udp_dp_idx = 2;

        private enum Protocol
        {
            TCP,
            UDP,
			NONE
        }
        private enum Operand
        {
            OR,
            AND
        }
		/// <summary>
		/// While the protocol is NONE, it is not compared.
		/// </summary>
		private Protocol protocol = Protocol.NONE;
		private String srcIPAddress;
		private String destIPAddress;
		private ushort srcPort;
		private bool isSrcPortSet = false;
		private ushort destPort;
		private bool isDestPortSet = false;
		private Operand operand = Operand.AND;
		private bool active;
		private String name;
		private static bool DEBUG = false;
		public PacketRoutingFilter()
		{
		}

		public void setName(String name)
		{
			this.name = name;
		}

		public void setProtocol(String protocol)
		{
			// Matching ignores case, so "udp" selects UDP; any other text is logged and leaves the
			// protocol unchanged. setOperand handles its values the same way.
			if(protocol.ToUpper().Equals(Protocol.TCP.ToString()))
			{
				this.protocol = Protocol.TCP;
			}
			else if(protocol.ToUpper().Equals(Protocol.UDP.ToString()))
			{
				this.protocol = Protocol.UDP;
			}
			else
			{
				Console.WriteLine("Invalid protocol mentioned =" +protocol + " Valid protocols are tcp and udp");
			}
		}

		public void setSourceIPAddress(String srcIPAddress)
		{
			this.srcIPAddress = srcIPAddress;
		}

		public void setDestinationIPAddress(String destIPAddress)
		{
			this.destIPAddress = destIPAddress;
		}

		public void setOperand(String operand)
		{
			if(operand.ToUpper().Equals(Operand.AND.ToString()))
			{
				this.operand = Operand.AND;
			}
			else if(operand.ToUpper().Equals(Operand.OR.ToString()))
			{
				this.operand = Operand.OR;
			}
			else
			{
				Console.WriteLine("Invalid operand mentioned =" +operand + " Valid operands are AND and OR");
			
			}
		}

		/// <summary>
		/// The flag records that a port was given, since 0 is also a valid port value.
		/// </summary>
		public void setSourcePort(ushort srcPort)
		{
			this.srcPort = srcPort;
			isSrcPortSet = true;
		}

		public void setDestinationPort(ushort destPort)
		{
			this.destPort = destPort;
			isDestPortSet = true;
		}
		
		public void activate()
		{
			active = true;
		}

		public void deactivate()
		{
			active = false;
		}
		
		/// <summary>
		/// Reads two bytes in big-endian (network) order: 0x08 0x00 gives 0x0800.
		/// </summary>
		private ushort GetUShort(byte[] s,int index)
		{
			ushort data = 0;
			data += (ushort)(s[index]<<8);
			data += s[index+1];
			return data;
		}

		private String GetIp(byte[] s,int index)
		{
			String data = "";
			for(int i =0;i<4;i++)
			{
				data += s[index+i];
				if(i!=3)
				data +=".";
			}
			return data;
		}

		public bool isPacketValid(byte[] packet_data)
		{
			if(!active)
			{
				return false;
			}

			byte[] data = packet_data;
			String srcIP = null;
			String destIP = null;
			ushort srcPort = 0;
			ushort destPort = 0;
			Protocol protocol = Protocol.NONE;

			
			int nLen = data.Length;
			int i = 0;
			int len = nLen;

			// Frames shorter than an Ethernet header skip parsing and keep null addresses, zero
			// ports and protocol NONE.
			if(len >= eth_len)
			{
				ushort e_p = GetUShort(data,i + eth_p_idx);
				if(DEBUG)
					Console.WriteLine("ethernet protocol " + e_p);
				
				if(e_p == eth_p_ip)
				{
					if(DEBUG)
						Console.WriteLine("ip packet");

					i += eth_len;
					len -= eth_len;
					if(len > ip_len_idx)
					{
						// The header length is the low nibble of the first IP byte, counted in
						// 4-byte words, so 0x45 gives 5*4 = 20. It must reach past the destination
						// address and fit in the bytes that remain.
						int hl = data[i] & 0x0F;
						hl *= ip_wd;
						if(DEBUG)
							Console.WriteLine("ip packet length " + hl);
						if(hl >= ip_dst_idx + ip_wd && len >= hl)
						{

							String src = GetIp(data,i + ip_src_idx);
							String dest = GetIp(data,i + ip_dst_idx);
							if(DEBUG)
							{
								Console.WriteLine("ip source address " + src);
								Console.WriteLine("ip destination address " + dest);
							}
							
							byte ip_p = data[i + ip_p_idx];			//ip protocol
							if(DEBUG)
								Console.WriteLine("ip protocol " + ip_p);
							if(ip_p == ip_p_tcp || ip_p == ip_p_udp)
							{
								Protocol ip_protocol = Protocol.TCP;
								if(ip_p == ip_p_udp)
								{
									ip_protocol = Protocol.UDP;
								}
								len -= hl;
								i += hl;
								if(len > 0)
								{
									if(ip_protocol == Protocol.TCP)
									{
										if(len > tcp_len_idx)
										{
											// The TCP data offset is the high nibble of byte 12,
											// in words, and the ports are read only when that
											// header fits.
											int tcp_hlen = (data[i + tcp_len_idx] & 0xF0) >> 4;
											tcp_hlen *= tcp_wd;
											if(DEBUG)
												Console.WriteLine("tcp header length " + tcp_hlen);
											if(len >= tcp_hlen)
											{
												ushort tcp_src_port = GetUShort(data,i + tcp_sp_idx);
												ushort tcp_dst_port  =GetUShort(data,i + tcp_dp_idx);

												if(DEBUG)
												{
													Console.WriteLine("tcp source port " +tcp_src_port);
													Console.WriteLine("tcp destination port " +  tcp_dst_port);
												}
												protocol = ip_protocol;
												srcIP = src;
												destIP = dest;
												srcPort = tcp_src_port;
												destPort = tcp_dst_port;
											}
										}
									}
									else if(ip_protocol == Protocol.UDP)
									{
										if(len > udp_len_idx)
										{
											// The UDP length covers header plus payload, so a
											// datagram claiming more bytes than were captured is
											// left unparsed.
											int udp_len = GetUShort(data,i + udp_len_idx);
											if(DEBUG)
												Console.WriteLine("udp length " + udp_len);

											if(len >= udp_len)
											{
												ushort udp_src_port = GetUShort(data,i + udp_sp_idx);
												ushort udp_dst_port = GetUShort(data,i + udp_dp_idx);
												if(DEBUG)
												{
													Console.WriteLine("udp source port " + udp_src_port);
													Console.WriteLine("udp destination port " + udp_dst_port);
												}
												protocol = ip_protocol;
												srcIP = src;
												destIP = dest;
												srcPort = udp_src_port;
												destPort = udp_dst_port;
											}
										}
									}									
								}
							}
						}
					}
				}
			}
			ArrayList comparisons = new ArrayList();	// true is = , false is !=
			if(this.protocol != Protocol.NONE)
			{
				if((this.protocol).Equals(protocol))
				{
					comparisons.Add("t");
				}
				else
				{
					comparisons.Add("f");
				}
			}
			if(this.srcIPAddress!=null)
			{
				if(srcIP == null)
				{
					comparisons.Add("f");
				}
				else if(srcIP.StartsWith(this.srcIPAddress))
				{
					comparisons.Add("t");
				}
				else
				{
					comparisons.Add("f");
				}
			}
			if(this.destIPAddress!=null)
			{
				if(destIP==null)
				{
					comparisons.Add("f");
				}
				else if(destIP.StartsWith(this.destIPAddress))
				{
					comparisons.Add("t");
				}
				else
				{
					comparisons.Add("f");
				}
			}
			if(isSrcPortSet)
			{
				// An unparsed frame carries port 0 here, so a port criterion of 0 matches it.
				if(this.srcPort == srcPort)
				{
					comparisons.Add("t");
				}
				else
				{
					comparisons.Add("f");
				}
			}
			if(isDestPortSet)
			{
				if(this.destPort == destPort)
				{
					comparisons.Add("t");
				}
				else
				{
					comparisons.Add("f");
				}
			}
			
			if(((this.operand).Equals(Operand.AND)))
			{
				if(DEBUG)
					Console.WriteLine( !comparisons.Contains("f") + " Processed " + protocol + " packet from ="+srcIP+":"+srcPort + " to =" + destIP + ":" +destPort);

				return !comparisons.Contains("f") && comparisons.Contains("t");
			}
			else
			{
				if(DEBUG)
					Console.WriteLine( comparisons.Contains("t") + " Processed " + protocol + " packet from ="+srcIP+":"+srcPort + " to =" + destIP + ":" +destPort);

				return comparisons.Contains("t");
			}
		}
	}
}
