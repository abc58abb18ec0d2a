using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Base;
using POS.ViewModels.Interfaces;
using ReactiveUI;
using System.Collections.Generic;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid;

/// <summary>
/// Сообщение в виде строк истории заказов (позиции выбранного заказа окна).
/// </summary>
public class SimpleMessageViewModel : ControlViewModelBase, ISimpleMessageViewModel
{
    private readonly IOrderHistoryPositionFactory positionFactory;
    private List<IOrderHistoryPositionViewModel> positions = new List<IOrderHistoryPositionViewModel>();

    public SimpleMessageViewModel(ISimpleMessageControlInfo info, IWindowInfo window, IOrderHistoryPositionFactory positionFactory) : base(info)
    {
        this.positionFactory = positionFactory;
        Update(info, window);
    }

    public List<IOrderHistoryPositionViewModel> Positions { get => positions; set => this.RaiseAndSetIfChanged(ref positions, value); }

    public override void Update(IControlInfo info, IWindowInfo window)
    {
        base.Update(info, window);
        // The current list is passed to FillPositions and its result becomes the new list. Without
        // a window the list stays as it was.
        if (window != null)
            Positions = positionFactory.FillPositions(window, Positions);
    }

    /// <summary>
    /// Reused only for simple message info placed in the same cell.
    /// </summary>
    public override bool Equals(IControlInfo other) => other is ISimpleMessageControlInfo && base.Equals(other);
}
