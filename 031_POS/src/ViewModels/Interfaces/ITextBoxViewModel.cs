/*
 * Control model exposing one settable text string.
 */
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface ITextBoxViewModel : IControlViewModel
    {
        string Text { get; set; }
    }
}
