/*
 * Employee food block made of the string fields TabNumber, Pbo, SurName, Name and Description,
 * plus a list of order history positions.
 */
using System;
using System.Collections.Generic;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IEmployeeFoodBlockViewModel : IControlViewModel, IViewModel, IVisibleViewModel, ICleanableViewModel
    {
        String TabNumber { get; set; }
        String Pbo { get; set; }
        String SurName { get; set; }
        String Name { get; set; }
        String Description { get; set; }
        List<IOrderHistoryPositionViewModel> Positions { get; set; }
    }
}
