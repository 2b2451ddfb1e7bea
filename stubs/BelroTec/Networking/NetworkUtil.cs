// Stand-in for the platform libraries BelroTec.Networking (NetworkUtil, HostInfo) and
// BelroTec.Windows.Networking (the machine's domain or workgroup membership).
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.Serialization;

namespace BelroTec.Networking
{
    /// <summary>Addresses and names of this machine.</summary>
    public static class NetworkUtil
    {
        /// <summary>The unicast addresses of the network interfaces that are up.</summary>
        public static IPAddress[] GetIPAddressesForIPEnabledInterfaces()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address)
                .ToArray();
        }

        /// <summary>The reverse lookup of an address, or null when it has no name.</summary>
        public static IPHostEntry GetHostEntryByAddress(IPAddress address)
        {
            try
            {
                return Dns.GetHostEntry(address);
            }
            catch (SocketException)
            {
                return null;
            }
        }
    }

    /// <summary>A name of a host with its addresses.</summary>
    [DataContract(Namespace = "http://schemas.belrotec.example/2008/networking")]
    public class HostInfo
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public string Domain { get; set; }
        [DataMember] public string Workgroup { get; set; }
        [DataMember] public IPAddress[] Addresses { get; set; }
        [DataMember] public string[] Aliases { get; set; }
    }
}

namespace BelroTec.Windows.Networking
{
    public enum NetJoinStatus
    {
        Unknown,
        Unjoined,
        Workgroup,
        Domain
    }

    /// <summary>Whether a machine is in a workgroup or a domain, and its name.</summary>
    public class NetJoinInfo
    {
        public NetJoinStatus Status { get; set; }
        public string WorkgroupName { get; set; }
    }

    public static class Network
    {
        /// <summary>
        /// The join information of a machine (null: this one). Off Windows a machine counts as a
        /// member of the workgroup named by its user domain name.
        /// </summary>
        public static NetJoinInfo GetNetJoinInfo(string server)
        {
            return new NetJoinInfo { Status = NetJoinStatus.Workgroup, WorkgroupName = Environment.UserDomainName };
        }
    }
}
