/*
 * A plugin command with no data; its type alone forms the request.
 */
namespace InterComponentContracts.Commands
{
    public class WriteOffGetPaymentTypes : Interfaces.IPluginCommand
    {
    }
}
