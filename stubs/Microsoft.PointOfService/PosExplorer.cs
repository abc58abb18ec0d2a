// Stand-in for the device API's explorer: finds a magnetic-stripe reader by logical name among the
// readers listed in PosDevices.txt beside this assembly, and hands out the one instance of each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.PointOfService
{
    public class PosExplorer
    {
        private static readonly Dictionary<string, Msr> Readers = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "PosDevices.txt"))
            .Select(line => line.Trim())
            .Where(line => line.Length > 0 && !line.StartsWith("#"))
            .ToDictionary(name => name, _ => new Msr());

        /// <summary>
        /// Null when no reader of that logical name is listed.
        /// </summary>
        public DeviceInfo GetDevice(string type, string logicalName)
        {
            return type == "Msr" && logicalName != null && Readers.ContainsKey(logicalName) ? new DeviceInfo(type, logicalName) : null;
        }

        public object CreateInstance(DeviceInfo deviceInfo)
        {
            return Readers.TryGetValue(deviceInfo.LogicalName, out var reader) ? reader : null;
        }
    }

    public class DeviceInfo
    {
        public DeviceInfo(string type, string logicalName)
        {
            Type = type;
            LogicalName = logicalName;
        }

        public string Type { get; }
        public string LogicalName { get; }
    }
}
