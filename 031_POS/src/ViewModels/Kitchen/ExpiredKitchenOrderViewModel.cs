/*
 * Display model for one expired kitchen order. Fill copies the order number, total time, external
 * number and the shown and bump dates from an ExpiredKitchenOrder, each through its setter so
 * bound views see the change. A null order is ignored, leaving earlier values in place.
 */
using POS.ViewModels.Interfaces.Kitchen;
using ReactiveUI;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.ViewModels.Kitchen;

public class ExpiredKitchenOrderViewModel : ReactiveObject, IExpiredKitchenOrderViewModel
{
    private int orderNumber;
    private string dateShown;
    private string dateBump;
    /// <summary>
    /// Backs the TimeTotal property, not a property of its own name.
    /// </summary>
    private string timeShown;
    private string externalNumber;

    public int OrderNumber
    {
        get => orderNumber;
        set => this.RaiseAndSetIfChanged(ref orderNumber, value);
    }
    public string DateShown
    {
        get => dateShown;
        set => this.RaiseAndSetIfChanged(ref dateShown, value);
    }
    public string DateBump
    {
        get => dateBump;
        set => this.RaiseAndSetIfChanged(ref dateBump, value);
    }
    public string TimeTotal
    {
        get => timeShown;
        set => this.RaiseAndSetIfChanged(ref timeShown, value);
    }
    public string ExternalNumber
    {
        get => externalNumber;
        set => this.RaiseAndSetIfChanged(ref externalNumber, value);
    }

    public void Fill(ExpiredKitchenOrder info)
    {
        // Returning early keeps whatever values a previous Fill set.
        if (info is null)
        {
            return;
        }

        OrderNumber = info.OrderNumber;
        TimeTotal = info.TimeTotal;
        ExternalNumber = info.ExternalNumber;
        DateShown = info.DateShown;
        DateBump = info.DateBump;
    }
}
