/*
 * Empty marker command with no properties; the type is the whole message.
 */
using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    public class GetTerminalsWithCashRegister : IPluginCommand
    {
    }
}
