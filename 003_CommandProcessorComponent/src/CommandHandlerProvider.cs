/*
 * Maps command names to plugin handlers from a non-empty dictionary supplied at construction, and
 * looks up a handler by name, throwing CommandHandlerNotFoundException when none is registered.
 */
using System;
using System.Collections.Generic;
using CommandProcessorComponent.Interfaces;
using Entities.Exceptions;
using Brarovo.Front.Api.TordeNo.Common;

namespace CommandProcessorComponent
{
    public class CommandHandlerProvider
    {
        private readonly Dictionary<string, IPluginCommandHandler> handlers;

        public CommandHandlerProvider(Dictionary<string, IPluginCommandHandler> handlers)
        {
            if(handlers == null)
                throw new ArgumentNullException(nameof(handlers));
            if(handlers.Count == 0)
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(handlers));

            // The dictionary is kept by reference, not copied, so later changes by the caller
            // affect lookups.
            this.handlers = handlers;
        }
        
        public IPluginCommandHandler GetHandler(string commandName)
        {
            if (handlers.TryGetValue(commandName, out var handler))
                return handler;

            throw new CommandHandlerNotFoundException(commandName);
        }
    }
}
