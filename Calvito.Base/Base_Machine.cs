/*
 * Derives a per-machine identifier. Get_MAC takes the hardware address of the first non-loopback
 * interface the system lists, and CalvitoSoftKey hashes a fixed prefix plus that address into 16
 * uppercase hex characters.
 */
using System.Linq;
using System.Net.NetworkInformation;

namespace Calvito.Base
{
    /// <summary>
    /// 本机信息
    /// </summary>
    public static class Base_Machine
    {
        /// <summary>
        /// 第一个非回环网卡的MAC
        /// </summary>
        public static string Get_MAC()
        {
            NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces()
                .FirstOrDefault(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            // The chosen interface may be down or virtual, since only loopback is skipped. Its
            // address comes as uppercase hex without separators, and with no such interface the
            // result is "".
            return nic == null ? "" : nic.GetPhysicalAddress().ToString();
        }

        /// <summary>
        /// 本机识别码（由MAC得出）
        /// </summary>
        public static string CalvitoSoftKey()
        {
            // An empty MAC still yields a 16-character key, hashed from the prefix alone.
            return Base_Code.md5("calvito" + Get_MAC(), 16).ToUpper();
        }
    }
}
