/*
 * Placement only; all its data comes from ControlInfoBase and the Button passed in.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IMessageControlInfo"/>
    public class MessageControlInfo : ControlInfoBase, IMessageControlInfo
    {
	    public MessageControlInfo( Button button, int row, int column ) : base( button, row, column )
        {
		}
	}
}
