/*
 * Payment control with the same three string fields as IPaymentInfo: ForPayment, Received and
 * Change.
 */
using System;
using POS.Models.Interfaces;
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface IPaymentViewModel : IControlViewModel, IViewModel, IVisibleViewModel, ICleanableViewModel
    {
        String ForPayment { get; set; }

        String Received { get; set; }

        String Change { get; set; }
    }
}
