/*
 * A mutable plugin command with an int order number, a write-off flag and a date; nothing is
 * validated.
 */
using System;

namespace InterComponentContracts.Commands
{
    public class StornoPastOrderRefundIsWriteOff : Interfaces.IPluginCommand
    {
        public int OrderNumber { get; set; }
        public bool IsWriteOff { get; set; }
        public DateTime Date { get; set; }
    }
}
