/*
 * Places a choice list box in the grid with a command string that starts empty rather than null.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IListBoxForChoiceControlInfo"/>
    public class ListBoxForChoiceControlInfo : ControlInfoBase, IListBoxForChoiceControlInfo
    {
        public string Command { get; set; } = string.Empty;

        public ListBoxForChoiceControlInfo( Button button, int row, int column ) : base( button, row, column )
        {            
        }
    }
}
