/*
 * Holds an executable path exactly as passed to the constructor, with no check for null or empty
 * values.
 */
using POS.Models.Interfaces;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IProcessLauncherInfo"/>
    public class ProcessLauncherInfo : IProcessLauncherInfo
    {
        public ProcessLauncherInfo( string executablePath )
        {
            ExecutablePath = executablePath;
        }

        public string ExecutablePath { get; set; }
    }
}
