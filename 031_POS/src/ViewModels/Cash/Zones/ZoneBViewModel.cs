/*
 * Groups the three child view models of zone B and fans ManualUpdate out to them in turn. The
 * constructor writes the backing fields directly, so no change notification fires during
 * construction; later replacements go through the setters and do notify.
 */
using ReactiveUI;
using POS.ViewModels.Interfaces;
using POS.Models.Interfaces;

namespace POS.ViewModels.Cash.Zones;

public class ZoneBViewModel : ReactiveObject, IZoneBViewModel
{
    private IHistoryOrdersViewModel? historyOrders;
    public IHistoryOrdersViewModel? HistoryOrders
    {
        get => historyOrders;
        set => this.RaiseAndSetIfChanged(ref historyOrders, value);
    }
    
    private IAdditionalBtnsViewModel? additionalBtns;
    public IAdditionalBtnsViewModel? AdditionalBtns
    {
        get => additionalBtns;
        set => this.RaiseAndSetIfChanged(ref additionalBtns, value);
    }
    
    private IImageBase64ViewModel? imageBase64;
    public IImageBase64ViewModel? ImageBase64
    {
        get => imageBase64;
        set => this.RaiseAndSetIfChanged(ref imageBase64, value);
    }
    
    public ZoneBViewModel(IAdditionalBtnsViewModel additionalBtns, IHistoryOrdersViewModel historyOrders, IImageBase64ViewModel imageBase64)
    {
        this.additionalBtns = additionalBtns;
        this.historyOrders = historyOrders;
        this.imageBase64 = imageBase64;
    }
    
    public void ManualUpdate(IWindowInfo window)
    {
        AdditionalBtns.ManualUpdate(window);
        // The history view model takes an extra argument, always passed as false here.
        HistoryOrders.ManualUpdate(window, false);
        ImageBase64.ManualUpdate(window);
    }
}
