using System;

namespace Brarovo.Front.Api.TordeNo.Common.ValueObjects
{
    /// <summary>
    /// Identifier of an order combo, as the host keeps it and as commands carry it.
    /// </summary>
    public sealed record OrderComboId(Guid Value)
    {
        /// <summary>
        /// Reads the id from a command argument; an argument that is not a Guid throws FormatException.
        /// </summary>
        public static OrderComboId CreateFromCommandArgument(string argument)
        {
            return new OrderComboId(Guid.Parse(argument));
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
