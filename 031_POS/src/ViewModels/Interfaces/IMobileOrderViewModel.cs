using System;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    /// <summary>
    /// Мобильный заказ в списке; нажатие (Action) выбирает его.
    /// </summary>
    public interface IMobileOrderViewModel : IViewModel, IVisibleViewModel
    {
        DateTime Updated { get; set; }
        string Number { get; set; }
        string Title { get; set; }
        bool IsSelect { get; set; }
        string BackgroundColor { get; set; }

        void Action();
    }
}
