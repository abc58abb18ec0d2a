/*
 * Grid placement only; the constructor passes Button, row and column straight to ControlInfoBase.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.ControlInfos
{
    public class ExpiredKitchenOrdersControlInfo : ControlInfoBase, IExpiredKitchenOrdersControlInfo
    {
        public ExpiredKitchenOrdersControlInfo( Button button, int row, int column ) : base( button, row, column )
        {
        }
    }
}
