/*
 * Zone model that is also an action with a command and input type, grouping additional top
 * buttons, main buttons and a cashier header.
 */
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IZoneCViewModel : IZoneViewModel, IViewModel, IActionViewModel
    {
        IAdditionalTopBtnsViewModel AdditionalTopBtns { get; set; }

        IMainBtnsViewModels MainBtnsViewModels { get; set; }

        ICashierHeaderViewModel CashierHeaderViewModel { get; set; }
    }
}
