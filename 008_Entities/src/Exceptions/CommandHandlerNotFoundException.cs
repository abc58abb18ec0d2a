/*
 * The message names the command handler that was not found; a null name prints as empty.
 */
using System;

namespace Entities.Exceptions
{
    public class CommandHandlerNotFoundException : Exception
    {
        public CommandHandlerNotFoundException(string commandName)
            :base($"Could not found command handler with name {commandName}")
        {
        }
    }
}
