/*
 * Plain property bag describing a device: name, version, IP address, port and project name, each
 * kept as a string.
 */
namespace Cyteza.Ets.Inside.LanroTro.Discovery
{
	public class InsideDeviceInformation
	{
		public string DeviceName { get; set; }

		public string Version { get; set; }

		public string IpAdress { get; set; }

		public string Port { get; set; }

		public string ProjectName { get; set; }
	}
}
