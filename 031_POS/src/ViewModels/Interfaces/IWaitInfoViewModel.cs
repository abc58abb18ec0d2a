/*
 * Control model holding received and change amounts as strings.
 */
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IWaitInfoViewModel : IControlViewModel
    {
        string Received { get; set; }

        string Change { get; set; }
    }
}
