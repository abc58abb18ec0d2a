using System;

namespace Brarovo.Front.Api.TordeNo.Common.ValueObjects
{
    /// <summary>
    /// One stop list entry of a command: "number,size", the size written "null" when there is none.
    /// </summary>
    public sealed record StopListArgument(string Number, string ProductSize)
    {
        public static StopListArgument CreateFromCommandArgument(string argument)
        {
            var parts = argument.Split(',');
            if (parts.Length != 2)
            {
                throw new FormatException($"Stop list argument '{argument}' is not 'number,size'.");
            }

            return new StopListArgument(parts[0], parts[1] == "null" ? null : parts[1]);
        }
    }
}
