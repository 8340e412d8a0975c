using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using ObroRio.EasyAccess.Common.Core.Helpers;

namespace ObroRio.EasyAccess.Common.Licensing
{
	/// <summary>
	/// Class for getting PC information.
	/// </summary>
	/// <seealso cref="ObroRio.EasyAccess.Common.Licensing.IMacAddressProvider" />
	public class MacAddressProvider : IMacAddressProvider
	{
		/// <summary>
		/// The byte array comparer
		/// </summary>
		readonly IComparer<byte[]> byteArrayComparer = new ByteArrayComparerHelper();

		/// <summary>
		/// WMI query for getting NetworkAdapter information from PC.
		/// </summary>
		private const string WmiQuery = @"SELECT MACAddress, PNPDeviceID FROM Win32_NetworkAdapter WHERE MACAddress IS NOT NULL AND PNPDeviceID IS NOT NULL";

		/// <summary>
		/// Gets the first net physical address.
		/// </summary>
		/// <returns></returns>
		public string GetFirstNetPhysicalAddress()
		{
            // Ordering by address bytes gives a stable choice when several physical cards exist,
            // independent of the order the interfaces are enumerated. Returns null when no PCI
            // adapter is found.
            var physicalAddress = GetPhysicalAddressList().OrderBy(pa => pa.GetAddressBytes(), byteArrayComparer).FirstOrDefault();
			if (physicalAddress == null) { return null; }
			return physicalAddress.ToString();
		}

		/// <summary>
		/// Gets a list of the NetworkAdapter physical addresses.
		/// </summary>
		/// <returns></returns>
		private List<PhysicalAddress> GetPhysicalAddressList()
		{
            // The WMI query runs once per interface, so the cost grows with the number of
            // interfaces.
            return NetworkInterface.GetAllNetworkInterfaces().
				Select(ni => ni.GetPhysicalAddress()).
				Where(pa => IsNonVirtualPhysicalAddress(pa)).ToList();
		}

		/// <summary>
		/// Checks if the specified MAC address is a non-virtual address.
		/// </summary>
		/// <param name="physicalAddress">The physical address.</param>
		/// <returns></returns>
		private bool IsNonVirtualPhysicalAddress(PhysicalAddress physicalAddress)
		{
			// A null address can never match a WMI record.
			if (physicalAddress == null) { return false; }

			ManagementObjectSearcher searcher = new ManagementObjectSearcher(WmiQuery);

			foreach (ManagementObject queryObj in searcher.Get())
			{
				// WMI reports the MAC with colons, while PhysicalAddress.ToString gives bare hex
				// digits, so colons are removed before comparing. Only adapters whose PNP device
				// id contains "PCI\" count as physical; virtual and USB adapters are excluded.
				if (string.Equals(queryObj["MACAddress"].ToString().Replace(":", string.Empty), physicalAddress.ToString(), StringComparison.OrdinalIgnoreCase)
					&& queryObj["PNPDeviceID"].ToString().IndexOf(@"PCI\", StringComparison.OrdinalIgnoreCase) >= 0)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Gets the client name.
		/// </summary>
		/// <returns></returns>
		public string GetClientName()
		{
            IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();
            // With an empty domain name the result ends in a trailing dot, for example "PC01.".
            return properties.HostName + "." + properties.DomainName;
		}
	}
}
