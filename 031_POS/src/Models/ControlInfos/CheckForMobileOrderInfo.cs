/*
 * Pairs an order number with its position lines; there is no constructor, so both start null.
 */
using POS.Models.Interfaces;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="ICheckForMobileOrderInfo"/>
    public class CheckForMobileOrderInfo : ICheckForMobileOrderInfo
    {
        public string Number { get; set; }
        public ICheckPositionInfo[] Positions { get; set; }
    }
}
