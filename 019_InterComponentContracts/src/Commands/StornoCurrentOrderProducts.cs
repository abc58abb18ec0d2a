/*
 * A mutable plugin command without a constructor; every property keeps its default until set.
 */
using System;

namespace InterComponentContracts.Commands
{
    public class StornoCurrentOrderProducts : Interfaces.IPluginCommand
    {
        public Guid OrderGuid { get; set; }
        public bool IsCashPayment { get; set; }
        public bool IsWriteOff { get; set; }
    }
}
