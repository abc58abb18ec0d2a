/*
 * Wraps one check view model and forwards ManualUpdate to it; the constructor sets the field
 * directly, and the Check setter can later replace it.
 */
using ReactiveUI;
using POS.ViewModels.Interfaces;
using POS.Models.Interfaces;

namespace POS.ViewModels.Cash.Zones;

public class ZoneAViewModel : ReactiveObject, IZoneAViewModel
{
    private ICheckViewModel? check;
    public ICheckViewModel? Check
    {
        get => check;
        set => this.RaiseAndSetIfChanged(ref check, value);
    }
    
    public ZoneAViewModel(ICheckViewModel pCheck)
    {
        check = pCheck;
    }
    
    public void ManualUpdate(IWindowInfo window)
    {
        Check.ManualUpdate(window);
    }
}
