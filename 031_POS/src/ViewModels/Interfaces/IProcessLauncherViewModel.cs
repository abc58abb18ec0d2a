/*
 * Control model holding an executable path and receiving back whether starting that process
 * succeeded.
 */
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IProcessLauncherViewModel : IControlViewModel
    {
        string ExecutablePath { get; set; }

        void SendProcessStartResult(bool isSuccess);
    }
}
