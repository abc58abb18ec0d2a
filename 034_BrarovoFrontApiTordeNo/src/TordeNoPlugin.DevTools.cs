using System.Reactive.Disposables;
using Brarovo.Front.Api.TordeNo.DevTools;

namespace Brarovo.Front.Api.TordeNo
{
    public sealed partial class TordeNoPlugin
    {
        /// <summary>
        /// The DevTools buttons in the host's plugins menu; disposing removes them.
        /// </summary>
        private readonly CompositeDisposable devTools = new CompositeDisposable();

        /// <summary>
        /// Adds the DevTools buttons that Settings.xml's DevParams switch on.
        /// </summary>
        private void AddDevToolsButtons()
        {
            var devParams = Settings.DevParams;
            if (devParams.RebalancingNotifyEmulationEnabled)
                devTools.Add(DevTools.DevTools.AddRebalancingCompleteTestButton());
            if (devParams.CashRegisterExceedShiftButtonEnabled)
                devTools.Add(DevTools.DevTools.AddCashRegisterSwitcherButton(Settings));
            if (devParams.ShowCustomDataTester)
                devTools.Add(new CustomDataTester());
            Logger.Info("DevTools buttons added to the plugins menu: {0}.", devTools.Count);
        }
    }
}
