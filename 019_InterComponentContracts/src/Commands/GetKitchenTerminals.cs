/*
 * Immutable command carrying one kitchen Guid.
 */
using System;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;

namespace InterComponentContracts.Commands
{
    public class GetKitchenTerminals : IPluginCommand
    {
        public GetKitchenTerminals(Guid kitchenId)
        {
            // Guid.Empty is not rejected and is stored as given.
            KitchenId = kitchenId;
        }

        public Guid KitchenId { get; }
    }
}
