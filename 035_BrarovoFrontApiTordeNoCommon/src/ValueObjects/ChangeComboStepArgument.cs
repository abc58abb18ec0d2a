using System;

namespace Brarovo.Front.Api.TordeNo.Common.ValueObjects
{
    /// <summary>
    /// One combo step of a command: "step,position,itemId,size". An empty step has position -1 and
    /// an empty item id; a missing size is written "null".
    /// </summary>
    public sealed record ChangeComboStepArgument(int ComboStepIndex, int OrderItemPosition, OrderItemId OrderItemId, string ProductSize)
    {
        public static ChangeComboStepArgument CreateFromCommandArgument(string argument)
        {
            var parts = argument.Split(',');
            if (parts.Length != 4)
            {
                throw new FormatException($"Combo step argument '{argument}' is not 'step,position,itemId,size'.");
            }

            return new ChangeComboStepArgument(int.Parse(parts[0]), int.Parse(parts[1]),
                OrderItemId.CreateFromCommandArgument(parts[2]), parts[3] == "null" ? null : parts[3]);
        }
    }
}
