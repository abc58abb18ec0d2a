/*
 * Contract for command handlers: execution context and raw command string in, CommandResult out.
 */
using InterComponentContracts.Dto;

namespace CommandProcessorComponent.Interfaces
{
    public interface IPluginCommandHandler
    {
        CommandResult Handle(
            CommandExecutionContext ctx,
            string serializedCommandWithArguments);
    }
}
