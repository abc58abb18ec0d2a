/*
 * Control model with a title, input text, and Telef and Email top buttons.
 */
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface ITitleAndInputForKeyboardViewModel : IControlViewModel
    {
        string Title { get; set; }

        string Input { get; set; }

        IButtonTopViewModel Telef { get; set; }

        IButtonTopViewModel Email { get; set; }

        /// <summary>
        /// An int here, not a DateTime as in the delivery variant.
        /// </summary>
        int Updated { get; set; }
    }
}
