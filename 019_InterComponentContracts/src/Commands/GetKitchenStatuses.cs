/*
 * Empty marker command with no properties; the type is the whole message.
 */
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    public class GetKitchenStatuses : IPluginCommand
    {
    }
}
