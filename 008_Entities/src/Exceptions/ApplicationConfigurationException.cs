/*
 * Exception carrying only a message; there is no constructor that takes an inner exception.
 */
using System;

namespace Entities.Exceptions
{
    public class ApplicationConfigurationException : Exception
    {
        public ApplicationConfigurationException(string message) : base(message)
        {
        }
    }
}
