/*
 * Empty marker command; its type alone carries the meaning.
 */
using InterComponentContracts.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;

namespace InterComponentContracts.Commands
{
    public class CloseUiApplication : IPluginCommand
    {
    }
}
