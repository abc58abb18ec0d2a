using System;

namespace Brarovo.Front.Api.TordeNo.Common.ValueObjects
{
    /// <summary>
    /// Identifier of an order item, as the host keeps it and as commands carry it.
    /// </summary>
    public sealed record OrderItemId(Guid Value)
    {
        /// <summary>
        /// Reads the id from a command argument; an argument that is not a Guid throws FormatException.
        /// </summary>
        public static OrderItemId CreateFromCommandArgument(string argument)
        {
            return new OrderItemId(Guid.Parse(argument));
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
