using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace CommonLib
{
    public class clsAdapter
    {
        /// <summary>
        /// Initialized, so the list is never null, only empty.
        /// </summary>
        public List<string> lstIPAdress = new List<string>();
    }

    public static class networkManagement
    {
        /// <summary>
        /// The adapters that are up, each with its IPv4 addresses.
        /// </summary>
        public static List<clsAdapter> GetAdaters()
        {
            // IPv6 addresses are dropped. An adapter that is up but has no IPv4 address still
            // appears, with an empty list.
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up)
                .Select(n => new clsAdapter
                {
                    lstIPAdress = n.GetIPProperties().UnicastAddresses
                        .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                        .Select(a => a.Address.ToString()).ToList()
                }).ToList();
        }
    }
}
