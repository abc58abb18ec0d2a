/*
 * Adds a header text to the ControlInfoBase placement; the text starts empty, so a new header
 * shows nothing until it is set.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IHeaderPageControlInfo"/>
    public class HeaderPageControlInfo : ControlInfoBase, IHeaderPageControlInfo
    {
        public string Text { get; set; }

        public HeaderPageControlInfo( Button button, int row, int column ) : base( button, row, column )
        {
            Text = string.Empty;
        }
    }
}
