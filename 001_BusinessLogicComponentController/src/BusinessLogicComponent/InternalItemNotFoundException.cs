/*
 * Exception for an order position that matched no item; the position number is put into the
 * message.
 */
namespace BusinessLogicComponent
{
    using System;

    public class InternalItemNotFoundException : Exception
    {
        public InternalItemNotFoundException(int pos) : base($"Could not found item by position {pos}.")
        {
        }
    }
}
