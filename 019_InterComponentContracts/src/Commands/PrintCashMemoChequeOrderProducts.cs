/*
 * Mutable command with a settable order number and date, both left at their defaults until
 * assigned.
 */
using InterComponentContracts.Interfaces;
using System;

namespace InterComponentContracts.Commands
{
    public class PrintCashMemoChequeOrderProducts : IPluginCommand
    {
        /// <summary>
        /// Номер заказа
        /// </summary>
        public int OrderNumber { get; set; }

        /// <summary>
        /// Holds DateTime.MinValue if it is never set.
        /// </summary>
        public DateTime Date { get; set; }
        public PrintCashMemoChequeOrderProducts()
        {
        }
    }
}
