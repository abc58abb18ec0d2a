using System;

namespace InterComponentContracts.Dto.Kitchen
{
    /// <summary>
    /// Result of SwitchKitchen: the kitchen group switched and its new state, or an error with its message.
    /// </summary>
    public class SwitchTerminalResult
    {
        public Guid KitchenGroupId { get; set; }

        public bool KitchenGroupIsActive { get; set; }

        public bool Error { get; set; }

        public string Message { get; set; }
    }
}
