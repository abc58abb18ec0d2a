/*
 * Adds no data to ControlInfoBase. An instance records the Button's spans and the given row and
 * column, and starts visible.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IMessageScrollableControlInfo"/>
    public class MessageScrollableControlInfo : ControlInfoBase, IMessageScrollableControlInfo
    {
	    public MessageScrollableControlInfo( Button button, int row, int column ) : base( button, row, column )
        {
		}
	}
}
