/*
 * Control model with a text and its alignment, both stored as strings.
 */
using POS.ViewModels.Interfaces.Base;

namespace POS.ViewModels.Interfaces
{
    public interface ITextBlockWithViewBoxViewModel : IControlViewModel
    {
        string Text { get; set; }

        public string TextAligment { get; set; }
    }
}
