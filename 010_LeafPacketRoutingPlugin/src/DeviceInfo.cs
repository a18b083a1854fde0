/*
 * Pairs a capture device with the dotnetWinpCap handle opened on it, so PacketRouter.init can
 * store both in one OrderedMap entry and P2PInPktProc can later walk that map and send frames out
 * through each device's own handle.
 */
using Leaf.DotnetWinpcap;

namespace Leaf.PacketRoutingPlugin
{
    public class DeviceInfo
    {
        private Device device;
        private dotnetWinpCap winpcap;

        public DeviceInfo(Device device, dotnetWinpCap winpcap)
        {
            this.device = device;
            this.winpcap = winpcap;
        }

        public Device Device
        {
            set
            {
                device = value;
            }

            get
            {
                return device;
            }
        }

        public dotnetWinpCap Winpcap
        {
            set
            {
                winpcap = value;
            }

            get
            {
                return winpcap;
            }
        }
    }
}
