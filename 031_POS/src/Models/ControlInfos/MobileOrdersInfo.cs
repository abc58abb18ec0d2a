/*
 * Holds the mobile orders, which start as an empty array, plus one check and a message that stay
 * null until set.
 */
using POS.Models.Interfaces;
using System;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IMobileOrdersInfo"/>
    public class MobileOrdersInfo : IMobileOrdersInfo
    {
        public IMobileOrderInfo[] Orders { get; set; } = Array.Empty<IMobileOrderInfo>();
        public ICheckForMobileOrderInfo Check { get; set; }
        public string Message { get; set; }
    }
}
