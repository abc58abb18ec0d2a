/*
 * Wraps a history orders view model that a factory creates once, refreshing it from the window at
 * construction and on each Update that has a window. Each later refresh also stamps Updated with
 * the current time, so a property change is raised even though HistoryOrders stays the same
 * instance.
 */
using POS.Models;
using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Base;
using POS.ViewModels.Interfaces;
using POS.ViewModels.Interfaces.Base;
using ReactiveUI;
using System;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid;

public class EmployeeFoodOrderHistoryViewModel : ControlViewModelBase, IEmployeeFoodOrderHistoryViewModel
{
    private IHistoryOrdersViewModel historyOrders = null!;
    /// <summary>
    /// Used only in the constructor; later refreshes reuse the same HistoryOrders instance.
    /// </summary>
    private IHistoryOrdersFactory historyOrdersFactory { get; set; }

    public IHistoryOrdersViewModel HistoryOrders
    {
        get => historyOrders;
        set => this.RaiseAndSetIfChanged(ref historyOrders, value);
    }

    private DateTime updated = DateTime.Now;

    public DateTime Updated { get => updated; set => this.RaiseAndSetIfChanged(ref updated, value); }


    public EmployeeFoodOrderHistoryViewModel(IEmployeeFoodOrderHistoryControlInfo info, IWindowInfo window, IHistoryOrdersFactory historyOrdersFactory)
        : base(info)
    {
        this.historyOrdersFactory = historyOrdersFactory;
        // Assigned to the field, not the property, so no change notification is raised during
        // construction.
        historyOrders = historyOrdersFactory.Create();
        historyOrders.ManualUpdate(window, true);
    }

    public override void Update(IControlInfo info, IWindowInfo? window)
    {
        base.Update(info, window);
        if (window != null)
            UpdateFromWindow(window);
    }

    private void UpdateFromWindow(IWindowInfo window)
    {
        HistoryOrders.ManualUpdate(window, true);

        // Set after every refresh, so Updated changes even when HistoryOrders itself does not.
        Updated = DateTime.Now;
    }

    public override bool Equals(IControlInfo other) =>
        other is IEmployeeFoodOrderHistoryControlInfo && base.Equals(other);
}
