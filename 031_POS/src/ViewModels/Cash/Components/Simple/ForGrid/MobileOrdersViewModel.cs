using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Base;
using POS.ViewModels.Interfaces;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid;

/// <summary>
/// Список мобильных заказов со стрелками прокрутки и сообщением.
/// </summary>
public class MobileOrdersViewModel : ControlViewModelBase, IMobileOrdersViewModel
{
    private readonly IMobileOrderFactory orderFactory;
    private readonly IButtonContentFactory buttonFactory;
    private DateTime updated;
    private List<IMobileOrderViewModel> orders = new List<IMobileOrderViewModel>();
    private IButtonContentViewModel upButton;
    private IButtonContentViewModel downButton;
    private string message = string.Empty;

    public MobileOrdersViewModel(IMobileOrdersControlInfo info, IWindowInfo window, IMobileOrderFactory orderFactory, IButtonContentFactory buttonFactory) : base(info)
    {
        this.orderFactory = orderFactory;
        this.buttonFactory = buttonFactory;
        // The base constructor has already set the place. Update sets it again and fills the
        // content.
        Update(info, window);
    }

    public DateTime Updated { get => updated; set => this.RaiseAndSetIfChanged(ref updated, value); }
    public List<IMobileOrderViewModel> Orders { get => orders; set => this.RaiseAndSetIfChanged(ref orders, value); }
    public IButtonContentViewModel UpButton { get => upButton; set => this.RaiseAndSetIfChanged(ref upButton, value); }
    public IButtonContentViewModel DownButton { get => downButton; set => this.RaiseAndSetIfChanged(ref downButton, value); }
    public string Message { get => message; set => this.RaiseAndSetIfChanged(ref message, value); }

    public override void Update(IControlInfo info, IWindowInfo window)
    {
        base.Update(info, window);
        // With another info type or no window, only the place changes and the old lists stay.
        if (info is IMobileOrdersControlInfo mobileInfo && window != null)
        {
            // The arrow buttons are rebuilt on every update.
            UpButton = buttonFactory.Create(mobileInfo.UpButton, window);
            DownButton = buttonFactory.Create(mobileInfo.DownButton, window);
            // Missing order data gives an empty list. The whole list is replaced, so bindings see
            // a new reference.
            Orders = (window.MobileOrdersInfo?.Orders ?? Array.Empty<IMobileOrderInfo>()).Select(orderFactory.Create).ToList();
            Message = window.MobileOrdersInfo?.Message ?? string.Empty;
            // The timestamp changes on every update, even when the data is the same.
            Updated = DateTime.Now;
        }
    }

    /// <summary>
    /// The type check stops a different control kind placed in the same cell from reusing this
    /// model.
    /// </summary>
    public override bool Equals(IControlInfo other) => other is IMobileOrdersControlInfo && base.Equals(other);
}
