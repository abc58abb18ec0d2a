/*
 * Command-line options bound by the parser: the reader's logical device name and the shared memory
 * name, both required.
 */
using CommandLine;

namespace Brarovo.Front.Api.DevicesService
{
    public class Options
    {
        [Option('l', "logical-name", Required = true, HelpText = "Logical name of MSR.")]
        public string MsrDeviceLogicalName { get; set; }


        [Option('m', "memory-name", Required = true, HelpText = "Shared memory name.")]
        public string SharedMemoryName { get; set; }
    }
}
