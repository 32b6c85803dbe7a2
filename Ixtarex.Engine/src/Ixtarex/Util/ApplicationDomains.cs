using System.Net.NetworkInformation;

namespace Ixtarex.Util
{
    /// <summary>
    /// The network domains the application runs under: Current is this machine's, as the system
    /// gives it (DomainName); asking may throw where the system has no network information.
    /// </summary>
    public static class ApplicationDomains
    {
        public static IPGlobalProperties Current
        {
            get { return IPGlobalProperties.GetIPGlobalProperties(); }
        }
    }
}
