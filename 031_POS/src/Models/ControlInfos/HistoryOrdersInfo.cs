/*
 * Describes an order history page: the past orders, the selected one, next and previous buttons,
 * three info strings, and two hiding flags.
 */
using POS.Models.Interfaces;
using System;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IHistoryOrdersInfo"/>
    public class HistoryOrdersInfo : IHistoryOrdersInfo
    {
        public IButtonCoreControlInfo NextButton { get; set; }
        public IButtonCoreControlInfo PreviousButton { get; set; }
        public IPastOrderInfo[] Orders { get; set; }
        /// <summary>
        /// An index into Orders; -1 means no order is selected.
        /// </summary>
        public int SelectedOrder { get; set; }

        public string InfoLeft { get; set; }
        public string InfoCenter { get; set; }
        public string InfoRight { get; set; }

        public bool IsHidden { get; set; }
        public bool IsHiddenZeroPrice { get; set; }

        /// <summary>
        /// The two buttons stay null after construction. Orders starts as an empty array and both
        /// flags false, so a new page shows no orders and hides nothing.
        /// </summary>
        public HistoryOrdersInfo()
        {
            Orders = Array.Empty<IPastOrderInfo>();
            SelectedOrder = -1;

            InfoLeft = string.Empty;
            InfoCenter = string.Empty;
            InfoRight = string.Empty;

            IsHidden = false;
            IsHiddenZeroPrice = false;
        }
    }
}
