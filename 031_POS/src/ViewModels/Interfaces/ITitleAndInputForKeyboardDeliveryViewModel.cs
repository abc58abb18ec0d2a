/*
 * Control model pairing a title with input text and a DateTime stamp named Updated.
 */
using POS.ViewModels.Interfaces.Base;
using System;

namespace POS.ViewModels.Interfaces
{
    public interface ITitleAndInputForKeyboardDeliveryViewModel : IControlViewModel
    {
        string Title { get; set; }

        string Input { get; set; }

        DateTime Updated { get; set; }
    }
}
