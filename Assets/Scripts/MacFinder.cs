using System.Collections.Generic;
using System.Net.NetworkInformation;

public class MacFinder
{
	//the MAC addresses of this machine's network interfaces, upper-case; one empty entry when there is none
	public static string[] GetMacAddress()
	{
		List<string> macs = new List<string>();
		foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
		{
			string mac = nic.GetPhysicalAddress().ToString().ToUpper();
			// All-zero addresses, such as from interfaces with none, are skipped, and each address
			// is kept only once.
			if (mac.Trim('0') != "" && !macs.Contains(mac))
				macs.Add(mac);
		}
		if (macs.Count == 0)
			return new string[1];
		return macs.ToArray();
	}
}
