/*
 * Control model holding a list of order history position models.
 */
using POS.ViewModels.Interfaces.Base;
using System.Collections.Generic;

namespace POS.ViewModels.Interfaces
{
    public interface ISimpleMessageViewModel : IControlViewModel
    {
        List<IOrderHistoryPositionViewModel> Positions { get; set; }
    }
}
