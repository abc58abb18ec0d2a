using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;

namespace POS.ViewModels.Cash.SystemInfo
{
    /// <summary>
    /// Builds the window title from the assembly version, a local IP address and the machine name.
    /// </summary>
    public class SystemInfoService : ISystemInfoService
    {
        private const string AppName = "TordeNo";
        /// <summary>
        /// Matches a dotted-quad IPv4 address of four octets from 0 to 255 with no leading zeros,
        /// so IPv6 host entries are skipped.
        /// </summary>
        private const string IpRegex = @"^((25[0-5]|(2[0-4]|1\d|[1-9]|)\d)(\.(?!$)|$)){4}$";

        public string GetWindowTitleWithInfo()
        {
            // If the assembly has no version, the title reads "v" with nothing after it.
            var version = Assembly.GetExecutingAssembly().GetName().Version?.ToString() ?? string.Empty;
            var ip = GetIp();
            var workstation = Environment.MachineName;
            // The title ends with a trailing space.
            return $"{AppName} v{version} (ip: {ip}) (ws: {workstation}) ";
        }

        private string GetIp()
        {
            // An empty string is returned when no host address matches. Each match may
            // run for up to five minutes before it times out.
            var host = Dns.GetHostEntry(Dns.GetHostName());
            return host.AddressList
                .FirstOrDefault(x => Regex.IsMatch(x.ToString(), IpRegex, RegexOptions.None, TimeSpan.FromMinutes(5)))
                ?.ToString() ?? string.Empty;
        }
    }
}
