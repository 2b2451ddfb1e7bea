using System;
using System.Net;
using System.Collections.Generic;
using System.Runtime.Serialization;

using BelroTec.Networking;
using BelroTec.Windows.Networking;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    [DataContract(Namespace = "http://schemas.garletor.com/2008/platform")]
    public class PlatformHostEvidence : IExtensibleDataObject
	{
        private const string EMPTY_IP4_ADDRESS = "0.0.0.0";

        /// <summary>
        /// Gets or sets the host identifier.
        /// </summary>
        /// <value>The host identifier.</value>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the name of the application.
        /// </summary>
        /// <value>The name of the application.</value>
        [DataMember]
        public string ApplicationName { get; set; }

        /// <summary>
        /// Gets or sets the value the host is running as
        /// </summary>
        /// <value>The host mode.</value>
        [DataMember]
        public HostMode HostMode { get; set; }

        /// <summary>
        /// Gets or sets the host info.
        /// </summary>
        /// <value>The host info.</value>
        [DataMember]
        public HostInfo[] HostInfo { get; set; }

        /// <summary>
        /// Distributed Application Guid
        /// </summary>
        [DataMember]
        public Guid? MachineApplicationGuid { get; set; }

        /// <summary>
        /// The host configuration Guid within an application.
        /// </summary>
        [DataMember]
        public Guid? MachineApplicationConfigurationGuid { get; set; }

		[DataMember]
		public Boolean IncludeConfigVersionChecksum { get; set; }

		/// <summary>
		/// Gets or sets the extension data.
		/// </summary>
		/// <value>The extension data.
		/// </value>
		public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Queries the network info.
        /// </summary>
        public void QueryNetworkInfo()
        {
			IPAddress[] ipAddr = NetworkUtil.GetIPAddressesForIPEnabledInterfaces();
            List<HostInfo> hostInfo = new List<HostInfo>();
            NetJoinInfo netJoinInfo = null;

            for (int i = 0; i < ipAddr.Length; i++)
            {
                string filter = ipAddr[i].ToString();
				
                if (!EMPTY_IP4_ADDRESS.Equals(filter, StringComparison.OrdinalIgnoreCase))
                {
					IPHostEntry hostEntry = NetworkUtil.GetHostEntryByAddress(ipAddr[i]);

                    // When reverse lookup yields no host name, the machine is described by its
                    // local name and workgroup instead of a domain.
                    if (hostEntry == null || string.IsNullOrEmpty(hostEntry.HostName))
                    {
                        // The join information is fetched at most once per call and reused for
                        // every address whose lookup fails.
                        if (netJoinInfo == null)
                        {
                            netJoinInfo = Network.GetNetJoinInfo(null);
                        }

                        // If the machine is not in a workgroup, an address with no resolved name
                        // is dropped and adds nothing to the list.
                        if (netJoinInfo.Status == NetJoinStatus.Workgroup)
                        {
							hostInfo.Add(new HostInfo 
                                                { 
                                                    Name = Environment.MachineName,
													Workgroup = netJoinInfo.WorkgroupName, 
													Addresses = new IPAddress[] { ipAddr[i] } });
                        }
                    }
                    else if (!string.IsNullOrEmpty(hostEntry.HostName))
                    {
                        // Splitting at the first dot only gives the short name and everything
                        // after it, for example "web01.corp.example" becomes "web01" and
                        // "corp.example".
                        string[] segments = hostEntry.HostName.Split(new char[] { '.' }, 2);

                        // A host name without a dot gives one segment and is left out, so every
                        // entry from this branch has both a name and a domain.
                        if (segments != null && segments.Length == 2)
                        {
                            // This entry takes all addresses from the lookup, not just the one
                            // queried, so two local addresses that resolve to the same host give
                            // two entries with overlapping addresses.
                            hostInfo.Add(new HostInfo
                                             {
                                                 Name = segments[0], 
                                                 Domain = segments[1], 
                                                 Addresses = hostEntry.AddressList, 
                                                 Aliases = hostEntry.Aliases
                                             }
                                );
                        }
                    }
					
                }
            }

            // HostInfo is replaced, not merged, on every call, and it becomes an empty array when
            // no address qualifies.
            this.HostInfo = hostInfo.ToArray();
        }
	}
	
}
