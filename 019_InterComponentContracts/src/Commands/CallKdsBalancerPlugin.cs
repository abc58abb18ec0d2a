/*
 * Wraps a single CallDtRunnerCommandTypes value as a plugin command, validated at construction.
 */
using System;
using System.ComponentModel;
using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    public class CallKdsBalancerPlugin : IPluginCommand
    {
        public CallKdsBalancerPlugin(CallDtRunnerCommandTypes type)
        {
            // Enum.IsDefined rejects any integer cast to the enum that matches no named member.
            if (!Enum.IsDefined(typeof(CallDtRunnerCommandTypes), type))
            {
                throw new InvalidEnumArgumentException(nameof(type), (int)type, typeof(CallDtRunnerCommandTypes));
            }

            Type = type;
        }

        public CallDtRunnerCommandTypes Type { get; }
    }
}
