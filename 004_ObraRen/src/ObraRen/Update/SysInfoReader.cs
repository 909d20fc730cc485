using System.Linq;
using System.Net.NetworkInformation;

namespace ObraRen.Update
{
    public class SysInfoReader
    {
        /// <summary>
        /// The address of the first network card that is not loopback.
        /// </summary>
        public string GetMac()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .First(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .GetPhysicalAddress().ToString();
        }
    }
}
