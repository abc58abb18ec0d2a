/*
 * Places a mobile order list in the grid with up and down buttons. The constructor does not create
 * the buttons, so both start null.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IMobileOrdersControlInfo"/>
    public class MobileOrdersControlInfo : ControlInfoBase, IMobileOrdersControlInfo
    {
        public MobileOrdersControlInfo( Button button, int row, int column ) : base( button, row, column )
        {
        }

        public IButtonCoreControlInfo UpButton { get; set; }
        public IButtonCoreControlInfo DownButton { get; set; }
    }
}
