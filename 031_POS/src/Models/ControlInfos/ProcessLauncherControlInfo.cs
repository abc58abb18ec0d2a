/*
 * Places a process launcher in the grid with an executable path, which the constructor sets to
 * empty until a caller assigns one.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IProcessLauncherControlInfo"/>
    public class ProcessLauncherControlInfo : ControlInfoBase, IProcessLauncherControlInfo
    {
        public ProcessLauncherControlInfo( Button button, int row, int column ) : base( button, row, column )
        {
            ExecutablePath = string.Empty;
        }

        public string ExecutablePath { get; set; }
    }
}
