/*
 * A plugin command carrying a list of StopListArgument entries; a null list throws, and an empty
 * list is accepted.
 */
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    public class RemoveProductFromStopList : Interfaces.IPluginCommand
    {
        public List<StopListArgument> Data { get; }

        public RemoveProductFromStopList(List<StopListArgument> data)
        {
            Data = data ?? throw new ArgumentNullException(nameof(data));
        }
    }
}
