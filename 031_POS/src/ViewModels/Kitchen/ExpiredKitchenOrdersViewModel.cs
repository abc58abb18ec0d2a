/*
 * Builds the list of expired kitchen orders shown in a control from the window's expired-orders
 * info. The constructor stores the factory before calling Fill, since Fill needs it. Each Fill
 * creates a fresh view model per order through the factory, fills it, and replaces the whole
 * array.
 */
using POS.Models;
using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Base;
using POS.ViewModels.Interfaces.Base;
using POS.ViewModels.Interfaces.Kitchen;
using ReactiveUI;
using System.Collections.Generic;

namespace POS.ViewModels.Kitchen;

public class ExpiredKitchenOrdersViewModel : ControlViewModelBase, IExpiredKitchenOrdersViewModel
{
    /// <summary>
    /// Stays null when the window has no expired-orders info at construction.
    /// </summary>
    private IExpiredKitchenOrderViewModel[] kitchenOrderViewModels = null!;
    private readonly IExpiredKitchenOrderFactory kitchenOrderFactory;
    public IExpiredKitchenOrderViewModel[] KitchenOrderViewModels
    {
        get => kitchenOrderViewModels;
        set => this.RaiseAndSetIfChanged(ref kitchenOrderViewModels, value);
    }

    public ExpiredKitchenOrdersViewModel(IExpiredKitchenOrdersControlInfo exkori, IWindowInfo window, IExpiredKitchenOrderFactory kitchenOrderFactory) : base(exkori)
    {
        // Must precede Fill, which calls the factory.
        this.kitchenOrderFactory = kitchenOrderFactory;
        Fill(window);
    }

    public void Fill(IWindowInfo window)
    {
        // With no info the current array is kept, not cleared.
        if (window.ExpiredKitchenOrdersInfo == null)
        {
            return;
        }
        List<IExpiredKitchenOrderViewModel> expiredKitchenOrderViewModels = new List<IExpiredKitchenOrderViewModel>();
        // An empty KitchenOrders array yields an empty view model array; order follows the source
        // array.
        for (int i = 0; i < window.ExpiredKitchenOrdersInfo.KitchenOrders.Length; i++)
        {
            IExpiredKitchenOrderViewModel expiredKitchenOrderViewModel = kitchenOrderFactory.Create();
            expiredKitchenOrderViewModel.Fill(window.ExpiredKitchenOrdersInfo.KitchenOrders[i]);
            expiredKitchenOrderViewModels.Add(expiredKitchenOrderViewModel); 
        }
        // The array is assigned through the KitchenOrderViewModels setter,
        // so RaiseAndSetIfChanged is called here.
        KitchenOrderViewModels = expiredKitchenOrderViewModels.ToArray();    
    }
}
