/*
 * A plugin command that turns one kitchen on or off for a set of terminal ids. The constructor
 * refuses a null array, while Terminals stays settable afterwards.
 */
using System;

namespace InterComponentContracts.Commands
{
    public class SwitchKitchen : Interfaces.IPluginCommand
    {
        public Guid KitchenId { get; }
        public bool IsKitchenTurnOn { get; }
        public Guid[] Terminals { get; set; }

        public SwitchKitchen(Guid kitchenId, bool isKitchenTurnOn, Guid[] terminals)
        {
            KitchenId = kitchenId;
            IsKitchenTurnOn = isKitchenTurnOn;
            Terminals = terminals ?? throw new ArgumentNullException(nameof(terminals));
        }
    }
}
