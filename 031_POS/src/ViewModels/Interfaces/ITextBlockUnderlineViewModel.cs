/*
 * Control model exposing a single text value for an underlined block.
 */
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface ITextBlockUnderlineViewModel : IControlViewModel
    {
        string Text { get; set; }
    }
}
