// Stand-in for the cash-register host's API: the popups a plugin shows on the host's screen.
using System.Collections.Generic;
using Brarovo.Front.Api.Data.View;

namespace Brarovo.Front.Api.UI
{
    public partial interface IViewManager
    {
        void ShowClosePopup(string caption, string text);

        /// <summary>
        /// True when the cashier confirms; null button texts mean the host's own captions.
        /// </summary>
        bool ShowOkCancelPopup(string caption, string text, string okButtonText, string cancelButtonText);

        /// <summary>
        /// Null when the cashier cancels; a NumberInputDialogResult for the number keyboard.
        /// </summary>
        InputDialogResult ShowInputDialog(string caption, InputDialogTypes type, int initialValue);

        /// <summary>
        /// The index of the chosen item, -1 when the cashier cancels.
        /// </summary>
        int ShowChooserPopup(string caption, List<string> items);
    }
}
