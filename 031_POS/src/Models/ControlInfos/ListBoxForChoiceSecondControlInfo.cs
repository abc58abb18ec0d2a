/*
 * Pairs the grid placement from ControlInfoBase with its own command string, which starts empty
 * rather than null.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IListBoxForChoiceSecondControlInfo"/>
    public class ListBoxForChoiceSecondControlInfo : ControlInfoBase, IListBoxForChoiceSecondControlInfo
    {
        public string Command { get; set; } = string.Empty;

        public ListBoxForChoiceSecondControlInfo( Button button, int row, int column ) : base( button, row, column )
        {
        }
    }
}
