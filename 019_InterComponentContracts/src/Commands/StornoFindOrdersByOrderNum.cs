/*
 * A plugin command that looks up orders by a number held as text, with a flag for partial-number
 * matching; neither argument is checked, so null passes.
 */
namespace InterComponentContracts.Commands
{
    public class StornoFindOrdersByOrderNum : Interfaces.IPluginCommand
    {
        public StornoFindOrdersByOrderNum(string orderNumber, bool searchByPartialNumber)
        {
            OrderNumber = orderNumber;
            SearchByPartialNumber = searchByPartialNumber;
        }

        public string OrderNumber { get;  }

        public bool SearchByPartialNumber { get; }
    }
}
